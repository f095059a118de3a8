/*
 * Casts an object to TabItem; other types throw InvalidCastException.
 */
using System.Windows.Controls;

namespace IxdaRex {
    internal sealed class OutlineConverter {

        internal static TabItem SplitSymbol(object wrapperCount) {
            return (TabItem)wrapperCount;
        }
    }
}
