/*
 * Allocates an Actipro Ordering array of the given length; a negative length throws
 * OverflowException.
 */
namespace IxdaRex {
    internal sealed class OptionsDictionaryVectorSettings {

        internal static ActiproSoftware.Text.Utility.Ordering[] SplitSymbol(int wrapperCount) {
            return new ActiproSoftware.Text.Utility.Ordering[wrapperCount];
        }
    }
}
