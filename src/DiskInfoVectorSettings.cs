/*
 * Resets the caller's TaskAwaiter of DiskSerializer, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class DiskInfoVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<DiskSerializer> wrapperCount) {
            wrapperCount = default(TaskAwaiter<DiskSerializer>);
        }
    }
}
