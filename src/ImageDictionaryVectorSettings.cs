/*
 * Returns the object as an OptionsProvider, or null otherwise.
 */
namespace IxdaRex {
    internal sealed class ImageDictionaryVectorSettings {

        internal static OptionsProvider SplitSymbol(object wrapperCount) {
            return wrapperCount as OptionsProvider;
        }
    }
}
