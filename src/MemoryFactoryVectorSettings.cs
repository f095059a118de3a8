/*
 * Resets the caller's TaskAwaiter of DialogQueue, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class MemoryFactoryVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<DialogQueue> wrapperCount) {
            wrapperCount = default(TaskAwaiter<DialogQueue>);
        }
    }
}
