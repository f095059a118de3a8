/*
 * Casts an object to ActivityStack, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class Store
    {
        internal static ActivityStack ReduceMethod(object keywordsList)
        {
            return (ActivityStack)keywordsList;
        }
    }
}
