/*
 * Casts an object to NodeSettings; other types throw InvalidCastException.
 */
namespace IxdaRex {
    internal sealed class IconManager {

        internal static NodeSettings SplitSymbol(object wrapperCount) {
            return (NodeSettings)wrapperCount;
        }
    }
}
