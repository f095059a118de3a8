/*
 * Holds one assembly-wide static Uri, which is null until some code assigns it.
 */
using System;

namespace IxdaRex
{
    internal sealed class ServerQueue
    {
        internal static Uri keywordsList;
    }
}
