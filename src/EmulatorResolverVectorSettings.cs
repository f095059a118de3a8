/*
 * Resets the caller's CancellationToken to default, which equals CancellationToken.None and can
 * never be canceled.
 */
using System.Threading;

namespace IxdaRex {
    internal sealed class EmulatorResolverVectorSettings {

        internal static void SplitSymbol(ref CancellationToken wrapperCount) {
            wrapperCount = default(CancellationToken);
        }
    }
}
