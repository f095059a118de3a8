/*
 * Returns the object as a StubHelper, or null otherwise.
 */
namespace IxdaRex {
    internal sealed class PageManagerVectorSettings {

        internal static StubHelper SplitSymbol(object wrapperCount) {
            return wrapperCount as StubHelper;
        }
    }
}
