/*
 * Casts an object to RadioControlHtmlElement; another runtime type throws InvalidCastException.
 */
using Seldevel.ScriptedDOMPage;

namespace IxdaRex
{
    internal sealed class DialogSettingsComponentEventArgs
    {
        internal static RadioControlHtmlElement PublishIcon(object value)
        {
            return (RadioControlHtmlElement) value;
        }
    }
}
