/*
 * Casts an object to XmlFile; other types throw InvalidCastException.
 */
namespace IxdaRex {
    internal sealed class PageEditorVectorSettings {

        internal static XmlFile SplitSymbol(object wrapperCount) => (XmlFile)wrapperCount;
    }
}
