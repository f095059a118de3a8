/*
 * Soft-casts an object to a text-box control element, giving null for any other type.
 */
namespace IxdaRex
{
    internal sealed class MenuType
    {
        internal static Seldevel.ScriptedDOMPage.TextBoxControlHtmlElement ReduceMethod(object keywordsList)
        {
            return keywordsList as Seldevel.ScriptedDOMPage.TextBoxControlHtmlElement;
        }
    }
}
