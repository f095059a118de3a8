/*
 * Returns the object as an OutlineDesigner, or null otherwise.
 */
namespace IxdaRex {
    internal sealed class GroupConverterVectorSettings {

        internal static OutlineDesigner SplitSymbol(object wrapperCount) {
            return wrapperCount as OutlineDesigner;
        }
    }
}
