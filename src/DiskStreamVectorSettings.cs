/*
 * Returns the object as a TabItem, or null when it is another type.
 */
using System.Windows.Controls;

namespace IxdaRex {
    internal sealed class DiskStreamVectorSettings {

        internal static TabItem SplitSymbol(object wrapperCount) {
            return wrapperCount as TabItem;
        }
    }
}
