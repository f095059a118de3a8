/*
 * Resets the caller's TaskAwaiter of SentinelConnectionHandshakeResponse, passed by reference, to
 * its default value, discarding the earlier awaiter.
 */
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.HubMessages;

namespace IxdaRex {
    internal sealed class FunctionSerializerVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<SentinelConnectionHandshakeResponse> wrapperCount) {
            wrapperCount = default(TaskAwaiter<SentinelConnectionHandshakeResponse>);
        }
    }
}
