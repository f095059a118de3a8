/*
 * Hard-casts an object to a handler that takes SymbolOptions.
 */
namespace IxdaRex
{
    internal sealed class PluginDictionary
    {
        internal static System.Action<SymbolOptions> ReduceMethod(object keywordsList)
        {
            return (System.Action<SymbolOptions>)keywordsList;
        }
    }
}
