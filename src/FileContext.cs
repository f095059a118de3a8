/*
 * Casts an object to ButtonControlHtmlElement with as, returning null when it is another type.
 */
namespace IxdaRex
{
    internal sealed class FileContext
    {
        internal static Seldevel.ScriptedDOMPage.ButtonControlHtmlElement ClearTextFile(object currentWrapper) => currentWrapper as Seldevel.ScriptedDOMPage.ButtonControlHtmlElement;
    }
}
