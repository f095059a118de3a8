/*
 * Returns the object as an SMTPSetupException, or null when it is not one.
 */
using Seldevel.Alerts;

namespace IxdaRex {
    internal sealed class IconSerializerVectorSettings {

        internal static SMTPSetupException SplitSymbol(object wrapperCount) {
            return wrapperCount as SMTPSetupException;
        }
    }
}
