/*
 * Casts an object to OutlineStack; other types throw InvalidCastException.
 */
namespace IxdaRex {
    internal sealed class DockingPaneTable {

        internal static OutlineStack SplitSymbol(object wrapperCount) {
            return (OutlineStack)wrapperCount;
        }
    }
}
