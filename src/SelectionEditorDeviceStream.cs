/*
 * Casts an object to RadioControlHtmlElement from Seldevel.ScriptedDOMPage, and throws when it is
 * another element type or object.
 */
namespace IxdaRex
{
    internal sealed class SelectionEditorDeviceStream
    {
        internal static Seldevel.ScriptedDOMPage.RadioControlHtmlElement ReduceMethod(object keywordsList)
        {
            return (Seldevel.ScriptedDOMPage.RadioControlHtmlElement)keywordsList;
        }
    }
}
