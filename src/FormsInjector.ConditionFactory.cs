/*
 * Casts an object to RadioControlHtmlElement with as, returning null when it is another type.
 */
namespace IxdaRex
{
    internal sealed class ConditionFactory
    {
        internal static Seldevel.ScriptedDOMPage.RadioControlHtmlElement ClearTextFile(object currentWrapper) => currentWrapper as Seldevel.ScriptedDOMPage.RadioControlHtmlElement;
    }
}
