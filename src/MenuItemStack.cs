/*
 * Joins three strings in order, nulls counting as empty: "a", null, "c" gives "ac".
 */
namespace IxdaRex {
    internal sealed class MenuItemStack {

        internal static string SplitSymbol(string wrapperCount, string addressAvailable, string lockDisposed) {
            return wrapperCount + addressAvailable + lockDisposed;
        }
    }
}
