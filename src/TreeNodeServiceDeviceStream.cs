/*
 * Holds one static enumerator over PartitionEventArgs; MoveNext must run before Current is read.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class TreeNodeServiceDeviceStream
    {
        internal static IEnumerator<PartitionEventArgs> keywordsList;
    }
}
