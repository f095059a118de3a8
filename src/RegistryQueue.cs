/*
 * Holds one assembly-wide static IServerTransport, which is null until some code assigns it.
 */
using Remoting;

namespace IxdaRex
{
    internal sealed class RegistryQueue
    {
        internal static IServerTransport keywordsList;
    }
}
