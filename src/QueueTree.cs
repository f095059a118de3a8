/*
 * Casts an object to SymbolProvider, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class QueueTree
    {
        internal static SymbolProvider ReduceMethod(object keywordsList)
        {
            return (SymbolProvider)keywordsList;
        }
    }
}
