/*
 * Casts an object to ActivityService, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class AssemblyTree
    {
        internal static ActivityService ReduceMethod(object keywordsList)
        {
            return (ActivityService)keywordsList;
        }
    }
}
