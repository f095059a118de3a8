/*
 * Returns the object as a ListBoxItem, or null when it is another type.
 */
using System.Windows.Controls;

namespace IxdaRex {
    internal sealed class LineTypeVectorSettings {

        internal static ListBoxItem SplitSymbol(object wrapperCount) {
            return wrapperCount as ListBoxItem;
        }
    }
}
