/*
 * Resets the caller's TaskAwaiter for a task yielding a tuple of WebSocketReceiveResult and
 * SentinelConnectionHandshakeResponse, passed by reference, to its default value.
 */
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.HubMessages;

namespace IxdaRex {
    internal sealed class FileSiteVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<(WebSocketReceiveResult result, SentinelConnectionHandshakeResponse response)> wrapperCount) {
            wrapperCount = default(TaskAwaiter<(WebSocketReceiveResult result, SentinelConnectionHandshakeResponse response)>);
        }
    }
}
