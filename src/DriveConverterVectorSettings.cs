/*
 * Resets the caller's non-generic TaskAwaiter, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class DriveConverterVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter wrapperCount) {
            wrapperCount = default(TaskAwaiter);
        }
    }
}
