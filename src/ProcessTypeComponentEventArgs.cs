/*
 * Holds one shared static WebSocketReceiveResult reference, null until it is assigned.
 */
using System.Net.WebSockets;

namespace IxdaRex
{
    internal sealed class ProcessTypeComponentEventArgs
    {
        internal static WebSocketReceiveResult nameID;
    }
}
