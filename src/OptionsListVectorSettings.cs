/*
 * Resets the caller's TaskAwaiter of long, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class OptionsListVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<long> wrapperCount) {
            wrapperCount = default(TaskAwaiter<long>);
        }
    }
}
