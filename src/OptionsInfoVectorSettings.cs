/*
 * Resets the caller's configured awaiter for an int task, passed by reference, to its default
 * value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class OptionsInfoVectorSettings {

        internal static void SplitSymbol(ref ConfiguredTaskAwaitable<int>.ConfiguredTaskAwaiter wrapperCount) {
            wrapperCount = default(ConfiguredTaskAwaitable<int>.ConfiguredTaskAwaiter);
        }
    }
}
