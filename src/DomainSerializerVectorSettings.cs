/*
 * Resets the caller's configured awaiter for a string task, passed by reference, to its default
 * value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class DomainSerializerVectorSettings {

        internal static void SplitSymbol(ref ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter wrapperCount) {
            wrapperCount = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
        }
    }
}
