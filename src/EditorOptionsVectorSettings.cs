/*
 * Returns the object as a ListView, or null when it is another type.
 */
using System.Windows.Controls;

namespace IxdaRex {
    internal sealed class EditorOptionsVectorSettings {

        internal static ListView SplitSymbol(object wrapperCount) {
            return wrapperCount as ListView;
        }
    }
}
