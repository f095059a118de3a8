/*
 * Casts an object to SymbolTable, throwing InvalidCastException on other types.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class BitmapLoader
    {
        internal static SymbolTable ReduceMethod(object keywordsList)
        {
            return (SymbolTable)keywordsList;
        }
    }
}
