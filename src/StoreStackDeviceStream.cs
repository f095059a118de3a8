/*
 * Holds one static WebSocketReceiveResult, which is null until some code assigns it.
 */
using System.Net.WebSockets;

namespace IxdaRex
{
    internal sealed class StoreStackDeviceStream
    {
        internal static WebSocketReceiveResult keywordsList;
    }
}
