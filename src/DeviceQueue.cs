/*
 * Returns the object as a RadioControlHtmlElement, or null when the object is not one.
 */
using Seldevel.ScriptedDOMPage;

namespace IxdaRex {
    internal sealed class DeviceQueue {

        internal static RadioControlHtmlElement SplitSymbol(object wrapperCount) {
            return wrapperCount as RadioControlHtmlElement;
        }
    }
}
