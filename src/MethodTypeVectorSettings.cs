/*
 * Resets the caller's TaskAwaiter of LndRequestAcceptedMessage, passed by reference, to its
 * default value, discarding the held awaiter.
 */
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex {
    internal sealed class MethodTypeVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<LndRequestAcceptedMessage> wrapperCount) {
            wrapperCount = default(TaskAwaiter<LndRequestAcceptedMessage>);
        }
    }
}
