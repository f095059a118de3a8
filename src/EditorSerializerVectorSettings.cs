/*
 * Casts an object to a WPF Hyperlink; other types throw InvalidCastException.
 */
using System.Windows.Documents;

namespace IxdaRex {
    internal sealed class EditorSerializerVectorSettings {

        internal static Hyperlink SplitSymbol(object wrapperCount) {
            return (Hyperlink)wrapperCount;
        }
    }
}
