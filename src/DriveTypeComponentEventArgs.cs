/*
 * Resets a TaskAwaiter<LndRequestAcceptedMessage> passed by ref to its default value, so it no
 * longer refers to any task.
 */
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class DriveTypeComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<LndRequestAcceptedMessage> awaiter)
        {
            awaiter = default(TaskAwaiter<LndRequestAcceptedMessage>);
        }
    }
}
