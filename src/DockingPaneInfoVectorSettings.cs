/*
 * Casts an object to Actipro's ThemedDataGrid, throwing InvalidCastException when it is another
 * type.
 */
using ActiproSoftware.Windows.Controls.DataGrid;

namespace IxdaRex {
    internal sealed class DockingPaneInfoVectorSettings {

        internal static ThemedDataGrid SplitSymbol(object wrapperCount) {
            return (ThemedDataGrid)wrapperCount;
        }
    }
}
