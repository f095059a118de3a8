/*
 * Converts an object to SelectControlHtmlElement from Seldevel.ScriptedDOMPage with as, so any
 * other element type, or a non-element, gives null.
 */
using SelectControlHtmlElement = Seldevel.ScriptedDOMPage.SelectControlHtmlElement;

namespace IxdaRex
{
    internal sealed class RegistryManager
    {
        internal static SelectControlHtmlElement ReduceMethod(object keywordsList)
        {
            return keywordsList as SelectControlHtmlElement;
        }
    }
}
