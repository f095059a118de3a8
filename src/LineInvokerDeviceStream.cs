/*
 * Resets a caller's awaiter for a task that yields a WebSocket receive result paired with a
 * SentinelConnectionHandshakeResponse to its default value; since the parameter is by reference,
 * the caller's own variable is overwritten.
 */
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.HubMessages;
using MessagePack;
using Seldevel.Controller;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Seldevel.Alerts;

namespace IxdaRex
{
    sealed class LineInvokerDeviceStream
    {
        internal static void ReduceMethod (ref System.Runtime.CompilerServices.TaskAwaiter<(System.Net.WebSockets.WebSocketReceiveResult, SentinelConnectionHandshakeResponse)> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<(System.Net.WebSockets.WebSocketReceiveResult, SentinelConnectionHandshakeResponse)>);
        }
    }
}
