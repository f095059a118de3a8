/*
 * Casts an object to PageType, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class BuilderTree
    {
        internal static PageType ReduceMethod(object keywordsList)
        {
            return (PageType)keywordsList;
        }
    }
}
