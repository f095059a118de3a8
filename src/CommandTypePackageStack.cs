/*
 * Resets the caller's awaiter for a tuple of WebSocket receive result and handshake response to
 * default, so it no longer holds a task.
 */
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.HubMessages;

namespace IxdaRex
{
    internal sealed class CommandTypePackageStack
    {
        internal static void HideFile(ref TaskAwaiter<(System.Net.WebSockets.WebSocketReceiveResult, SentinelConnectionHandshakeResponse)> queryPosition) => queryPosition = default;
    }
}
