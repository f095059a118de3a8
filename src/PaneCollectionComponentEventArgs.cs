/*
 * Resets the caller's awaiter for a CreateNewSessionResultMessage task to its default value, which
 * drops the task reference it held.
 */
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class PaneCollectionComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<CreateNewSessionResultMessage> nameID)
        {
            nameID = new TaskAwaiter<CreateNewSessionResultMessage>();
        }
    }
}
