/*
 * Holds one static HttpContent, which is null until some code assigns it.
 */
using System.Net.Http;

namespace IxdaRex
{
    internal sealed class TextFileSerializer
    {
        internal static HttpContent keywordsList;
    }
}
