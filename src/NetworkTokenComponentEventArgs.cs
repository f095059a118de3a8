/*
 * Holds one shared static ClientSentinelInfo reference, null until it is assigned.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class NetworkTokenComponentEventArgs
    {
        internal static ClientSentinelInfo nameID;
    }
}
