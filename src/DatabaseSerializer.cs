/*
 * Casts an object to ComboBox; other types throw InvalidCastException.
 */
using System.Windows.Controls;

namespace IxdaRex {
    internal sealed class DatabaseSerializer {

        internal static ComboBox SplitSymbol(object wrapperCount) {
            return (ComboBox)wrapperCount;
        }
    }
}
