/*
 * Resets the caller's awaiter for a SessionSyncCompletedMessage task to its default value, so it
 * no longer references the task it held.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class FunctionListComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<MagHubShared.Messaging.Messages.HubMessages.SessionSyncCompletedMessage> nameID)
        {
            nameID = new TaskAwaiter<MagHubShared.Messaging.Messages.HubMessages.SessionSyncCompletedMessage>();
        }
    }
}
