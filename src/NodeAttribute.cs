/*
 * Casts an object to GridView; other types throw InvalidCastException.
 */
using System.Windows.Controls;

namespace IxdaRex {
    internal sealed class NodeAttribute {

        internal static GridView SplitSymbol(object wrapperCount) {
            return (GridView)wrapperCount;
        }
    }
}
