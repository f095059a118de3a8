/*
 * Casts an object to ConditionAttribute, throwing InvalidCastException on other types.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class BookmarkStack
    {
        internal static ConditionAttribute ReduceMethod(object keywordsList)
        {
            return (ConditionAttribute)keywordsList;
        }
    }
}
