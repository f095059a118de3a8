/*
 * Resets the caller's TaskAwaiter of string arrays, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class MethodServiceVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<string[]> wrapperCount) {
            wrapperCount = default(TaskAwaiter<string[]>);
        }
    }
}
