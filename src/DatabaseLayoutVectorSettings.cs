/*
 * Casts an object to a PropertyGrid, throwing InvalidCastException on another type; null stays
 * null.
 */
using ActiproSoftware.Windows.Controls.PropertyGrid;

namespace IxdaRex {
    internal sealed class DatabaseLayoutVectorSettings {

        internal static PropertyGrid SplitSymbol(object wrapperCount) {
            return (PropertyGrid)wrapperCount;
        }
    }
}
