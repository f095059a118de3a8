/*
 * Casts an object to ToolboxInfo; other types throw InvalidCastException.
 */
namespace IxdaRex {
    internal sealed class DirectoryLoaderVectorSettings {

        internal static ToolboxInfo SplitSymbol(object wrapperCount) {
            return (ToolboxInfo)wrapperCount;
        }
    }
}
