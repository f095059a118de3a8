/*
 * Resets a TaskAwaiter<SessionSyncCompletedMessage> to default, dropping its reference to the
 * awaited task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class CommandStackDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<MagHubShared.Messaging.Messages.HubMessages.SessionSyncCompletedMessage> keywordsList)
        {
            keywordsList = default(TaskAwaiter<MagHubShared.Messaging.Messages.HubMessages.SessionSyncCompletedMessage>);
        }
    }
}
