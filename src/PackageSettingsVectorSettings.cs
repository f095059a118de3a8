/*
 * Allocates a ProcessConnectionModel array of the given length; a negative length throws
 * OverflowException.
 */
using IxdaRex.WPF.ProcessWindow;

namespace IxdaRex {
    internal sealed class PackageSettingsVectorSettings {

        internal static ProcessConnectionModel[] SplitSymbol(int wrapperCount) {
            return new ProcessConnectionModel[wrapperCount];
        }
    }
}
