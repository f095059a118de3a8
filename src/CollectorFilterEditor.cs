/*
 * Four stateless helpers that each do one conversion: they cast an object to a select-element
 * handler or to OutlineInvoker, count an ICollector array, and reset a PathManager variable in
 * place. Because none keeps state, they can be called in any order.
 */
namespace IxdaRex
{
    internal sealed class MethodSettings
    {
        internal static System.Action<Seldevel.ScriptedDOMPage.SelectControlHtmlElement> ReduceMethod(object keywordsList)
        {
            return (System.Action<Seldevel.ScriptedDOMPage.SelectControlHtmlElement>)keywordsList;
        }
    }
    internal sealed class NetworkFactory
    {
        internal static nuint ReduceMethod(Seldevel.Controller.ICollector[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
    internal sealed class NetworkScope
    {
        /// <summary>
        /// The caller's variable itself is overwritten with PathManager's default value, whether
        /// that type is a class or a struct.
        /// </summary>
        internal static void ReduceMethod(ref PathManager keywordsList)
        {
            keywordsList = default(PathManager);
        }
    }
    internal sealed class Node
    {
        internal static OutlineInvoker ReduceMethod(object keywordsList)
        {
            return (OutlineInvoker)keywordsList;
        }
    }
}
