/*
 * Resets the caller's TaskAwaiter of TimeSpan, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class DriveFactoryVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<System.TimeSpan> wrapperCount) {
            wrapperCount = default(TaskAwaiter<System.TimeSpan>);
        }
    }
}
