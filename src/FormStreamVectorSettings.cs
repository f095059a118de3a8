/*
 * Resets the caller's TaskAwaiter of IMagnetoConnectionInfo, passed by reference, to its default
 * value.
 */
using System.Runtime.CompilerServices;
using Seldevel.Model;

namespace IxdaRex {
    internal sealed class FormStreamVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<IMagnetoConnectionInfo> wrapperCount) {
            wrapperCount = default(TaskAwaiter<IMagnetoConnectionInfo>);
        }
    }
}
