/*
 * Resets the caller's TaskAwaiter of SessionSyncCompletedMessage, passed by reference, to its
 * default value, discarding the awaiter it held.
 */
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.HubMessages;

namespace IxdaRex {
    internal sealed class DeviceManagerVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<SessionSyncCompletedMessage> wrapperCount) {
            wrapperCount = default(TaskAwaiter<SessionSyncCompletedMessage>);
        }
    }
}
