/*
 * Hard-casts an object to a handler taking a select element and a string; other delegate types
 * throw.
 */
namespace IxdaRex
{
    internal sealed class MethodEditor
    {
        internal static System.Action<Seldevel.ScriptedDOMPage.SelectControlHtmlElement, string> ReduceMethod(object keywordsList)
        {
            return (System.Action<Seldevel.ScriptedDOMPage.SelectControlHtmlElement, string>)keywordsList;
        }
    }
}
