/*
 * Resets the caller's WINDOWPLACEMENT variable, passed by reference, to its default value.
 */
using IxdaRex.WPF.Helpers;

namespace IxdaRex {
    internal sealed class FileStackVectorSettings {

        internal static void SplitSymbol(ref WINDOWPLACEMENT wrapperCount) {
            wrapperCount = default(WINDOWPLACEMENT);
        }
    }
}
