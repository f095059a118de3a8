/*
 * Casts an object to an EventHandler of ActivityDesigner; mismatched delegate types throw
 * InvalidCastException.
 */
using System;

namespace IxdaRex {
    internal sealed class DeploymentCollection {

        internal static EventHandler<ActivityDesigner> SplitSymbol(object wrapperCount) {
            return (EventHandler<ActivityDesigner>)wrapperCount;
        }
    }
}
