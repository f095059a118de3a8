/*
 * Resets the caller's TaskAwaiter of bool, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class DeploymentQueueVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<bool> wrapperCount) {
            wrapperCount = default(TaskAwaiter<bool>);
        }
    }
}
