/*
 * Resets the caller's TaskAwaiter for a sequence of NetworkDictionary items, passed by reference,
 * to its default value.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class OptionsManagerVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<IEnumerable<NetworkDictionary>> wrapperCount) {
            wrapperCount = default(TaskAwaiter<IEnumerable<NetworkDictionary>>);
        }
    }
}
