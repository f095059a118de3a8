/*
 * Converts an object to RadioControlHtmlElement with as, and gives null where the
 * SelectionEditorDeviceStream cast of the same type would throw instead.
 */
using RadioControlHtmlElement = Seldevel.ScriptedDOMPage.RadioControlHtmlElement;

namespace IxdaRex
{
    internal sealed class SelectionToken
    {
        internal static RadioControlHtmlElement ReduceMethod(object keywordsList)
        {
            return keywordsList as RadioControlHtmlElement;
        }
    }
}
