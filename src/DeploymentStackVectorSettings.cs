/*
 * Returns the object as a TraceWindowDetails, or null when the object is of another type.
 */
using Seldevel.ViewModel;

namespace IxdaRex {
    internal sealed class DeploymentStackVectorSettings {

        internal static TraceWindowDetails SplitSymbol(object wrapperCount) {
            return wrapperCount as TraceWindowDetails;
        }
    }
}
