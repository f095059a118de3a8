/*
 * Resets the caller's configured awaiter for a task yielding an IPAddress array, passed by
 * reference, to its default.
 */
using System.Net;
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class MenuListVectorSettings {

        internal static void SplitSymbol(ref ConfiguredTaskAwaitable<IPAddress[]>.ConfiguredTaskAwaiter wrapperCount) {
            wrapperCount = default(ConfiguredTaskAwaitable<IPAddress[]>.ConfiguredTaskAwaiter);
        }
    }
}
