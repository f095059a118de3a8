/*
 * Holds one static enumerator over PaneHelper items; MoveNext must run before Current is read.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class PathHelperDeviceStream
    {
        internal static IEnumerator<PaneHelper> keywordsList;
    }
}
