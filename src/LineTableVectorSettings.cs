/*
 * Resets the caller's TaskAwaiter of ClientSentinelInfo, passed by reference, to its default
 * value.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex {
    internal sealed class LineTableVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<ClientSentinelInfo> wrapperCount) {
            wrapperCount = default(TaskAwaiter<ClientSentinelInfo>);
        }
    }
}
