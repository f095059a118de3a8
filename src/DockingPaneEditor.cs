/*
 * Casts an object to ItemsControl; other types throw InvalidCastException.
 */
using System.Windows.Controls;

namespace IxdaRex {
    internal sealed class DockingPaneEditor {

        internal static ItemsControl SplitSymbol(object wrapperCount) => (ItemsControl)wrapperCount;
    }
}
