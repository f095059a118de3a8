/*
 * Holds one shared static WebSocket reference, null until it is assigned.
 */
using System.Net.WebSockets;

namespace IxdaRex
{
    internal sealed class StreamProviderComponentEventArgs
    {
        internal static WebSocket nameID;
    }
}
