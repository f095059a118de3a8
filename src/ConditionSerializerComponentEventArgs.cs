/*
 * Resets a TaskAwaiter<SentinelConnectionHandshakeResponse> passed by ref to its default value, so
 * it no longer refers to a task.
 */
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.HubMessages;

namespace IxdaRex
{
    internal sealed class ConditionSerializerComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<SentinelConnectionHandshakeResponse> awaiter)
        {
            awaiter = default(TaskAwaiter<SentinelConnectionHandshakeResponse>);
        }
    }
}
