/*
 * Resets the caller's TaskAwaiter of byte arrays, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class MethodSiteVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<byte[]> wrapperCount) {
            wrapperCount = default(TaskAwaiter<byte[]>);
        }
    }
}
