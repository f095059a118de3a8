/*
 * Returns the object as a TargetInvocationException, or null when it is anything else.
 */
using System.Reflection;

namespace IxdaRex {
    internal sealed class DockingPaneDesigner {

        internal static TargetInvocationException SplitSymbol(object wrapperCount) {
            return wrapperCount as TargetInvocationException;
        }
    }
}
