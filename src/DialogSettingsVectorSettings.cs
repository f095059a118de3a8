/*
 * Resets the caller's TaskAwaiter of string, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class DialogSettingsVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<string> wrapperCount) {
            wrapperCount = default(TaskAwaiter<string>);
        }
    }
}
