/*
 * Returns the object as a ComboBoxItem, or null when it is another type.
 */
using System.Windows.Controls;

namespace IxdaRex {
    internal sealed class GroupAttributeVectorSettings {

        internal static ComboBoxItem SplitSymbol(object wrapperCount) {
            return wrapperCount as ComboBoxItem;
        }
    }
}
