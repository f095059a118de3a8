/*
 * Returns the object as a MemoryList, or null otherwise.
 */
namespace IxdaRex {
    internal sealed class OutlineVectorSettings {

        internal static MemoryList SplitSymbol(object wrapperCount) {
            return wrapperCount as MemoryList;
        }
    }
}
