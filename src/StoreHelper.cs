/*
 * Casts an object to ConditionTree, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class StoreHelper
    {
        internal static ConditionTree ReduceMethod(object keywordsList)
        {
            return (ConditionTree)keywordsList;
        }
    }
}
