/*
 * Returns the object as a RouteChangedCondition, or null when it is not one.
 */
using Seldevel.Alerts.Conditions;

namespace IxdaRex {
    internal sealed class DriveQueue {

        internal static RouteChangedCondition SplitSymbol(object wrapperCount) {
            return wrapperCount as RouteChangedCondition;
        }
    }
}
