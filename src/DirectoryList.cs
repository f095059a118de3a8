/*
 * Returns the object as a GridView, or null for other types.
 */
using System.Windows.Controls;

namespace IxdaRex {
    internal sealed class DirectoryList {

        internal static GridView SplitSymbol(object wrapperCount) {
            return wrapperCount as GridView;
        }
    }
}
