/*
 * Holds one static MemoryStream, which is null until some code assigns a stream.
 */
using System.IO;

namespace IxdaRex
{
    internal sealed class ProcessLayoutDeviceStream
    {
        internal static MemoryStream keywordsList;
    }
}
