/*
 * Casts an object to SummaryWindow, throwing InvalidCastException for other types.
 */
using IxdaRex.WPF;

namespace IxdaRex {
    internal sealed class DeploymentLoader {

        internal static SummaryWindow SplitSymbol(object wrapperCount)
            => (SummaryWindow)wrapperCount;
    }
}
