/*
 * Casts an object to CheckableControlHtmlElement with as, returning null when it is another type.
 */
namespace IxdaRex
{
    internal sealed class DriveEventArgs
    {
        internal static Seldevel.ScriptedDOMPage.CheckableControlHtmlElement ClearTextFile(object currentWrapper) => currentWrapper as Seldevel.ScriptedDOMPage.CheckableControlHtmlElement;
    }
}
