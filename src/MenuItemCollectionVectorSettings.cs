/*
 * Casts an object to RadioControlHtmlElement, throwing InvalidCastException for other types; null
 * stays null.
 */
using Seldevel.ScriptedDOMPage;

namespace IxdaRex {
    internal sealed class MenuItemCollectionVectorSettings {

        internal static RadioControlHtmlElement SplitSymbol(object wrapperCount) {
            return (RadioControlHtmlElement)wrapperCount;
        }
    }
}
