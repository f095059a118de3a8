/*
 * Returns the object as a ProjectResolver, or null otherwise.
 */
namespace IxdaRex {
    internal sealed class OutlineDesignerVectorSettings {

        internal static ProjectResolver SplitSymbol(object wrapperCount) {
            return wrapperCount as ProjectResolver;
        }
    }
}
