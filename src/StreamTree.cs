/*
 * Holds one static sequence of strings, which is null until some code assigns it.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class StreamTree
    {
        internal static IEnumerable<string> keywordsList;
    }
}
