/*
 * Resets the caller's TaskAwaiter of CreateNewSessionResultMessage, passed by reference, to its
 * default value, discarding the held awaiter.
 */
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex {
    internal sealed class DockingPaneTypeVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<CreateNewSessionResultMessage> wrapperCount) {
            wrapperCount = default(TaskAwaiter<CreateNewSessionResultMessage>);
        }
    }
}
