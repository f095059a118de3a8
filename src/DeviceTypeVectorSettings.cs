/*
 * Returns the object as an IMergableToken, or null when it does not implement it.
 */
using ActiproSoftware.Text.Lexing;

namespace IxdaRex {
    internal sealed class DeviceTypeVectorSettings {

        internal static IMergableToken SplitSymbol(object wrapperCount) {
            return wrapperCount as IMergableToken;
        }
    }
}
