/*
 * Returns the object as an ISummaryDetails, or null otherwise.
 */
using Seldevel.Model;

namespace IxdaRex {
    internal sealed class NodeManager {

        internal static ISummaryDetails SplitSymbol(object wrapperCount) {
            return wrapperCount as ISummaryDetails;
        }
    }
}
