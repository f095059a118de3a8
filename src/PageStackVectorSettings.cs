/*
 * Allocates a MenuItemList array of the given length; negative lengths throw OverflowException.
 */
namespace IxdaRex {
    internal sealed class PageStackVectorSettings {

        internal static MenuItemList[] SplitSymbol(int wrapperCount) {
            return new MenuItemList[wrapperCount];
        }
    }
}
