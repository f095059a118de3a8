/*
 * Casts an object to FunctionTree, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class ActivityLayout
    {
        internal static FunctionTree ReduceMethod(object keywordsList)
        {
            return (FunctionTree)keywordsList;
        }
    }
}
