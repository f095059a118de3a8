/*
 * Resets a caller's awaiter for a WebSocket receive task to its default value; the ref parameter
 * means the caller's own variable is overwritten, not a local copy.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;
using Seldevel.Controller;
using Seldevel.Persistence;
using System.Security.Authentication;
using MagHubShared.Messaging.Messages;

namespace IxdaRex
{
    sealed class GroupResolverDeviceStream
    {
        internal static void ReduceMethod (ref System.Runtime.CompilerServices.TaskAwaiter<System.Net.WebSockets.WebSocketReceiveResult> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<System.Net.WebSockets.WebSocketReceiveResult>);
        }
    }
}
