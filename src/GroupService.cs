/*
 * Casts an object to SymbolCollection, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    sealed class GroupService
    {
        internal static SymbolCollection ReduceMethod (object keywordsList)
        {
            return (SymbolCollection)keywordsList;
        }
    }
}
