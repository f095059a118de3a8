/*
 * Resets a TaskAwaiter for a task yielding a WebSocketReceiveResult and
 * SentinelConnectionHandshakeResponse pair, passed by ref, to its default value.
 */
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.HubMessages;

namespace IxdaRex
{
    internal sealed class ConditionOptionsComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<(WebSocketReceiveResult, SentinelConnectionHandshakeResponse)> awaiter)
        {
            awaiter = default(TaskAwaiter<(WebSocketReceiveResult, SentinelConnectionHandshakeResponse)>);
        }
    }
}
