/*
 * Holds one static DeflateStream, which is null until some code assigns a stream.
 */
using System.IO.Compression;

namespace IxdaRex
{
    internal sealed class StreamInvoker
    {
        internal static DeflateStream keywordsList;
    }
}
