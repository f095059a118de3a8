/*
 * Casts an object to StreamToken, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class ActionProvider
    {
        internal static StreamToken ReduceMethod(object keywordsList)
        {
            return (StreamToken)keywordsList;
        }
    }
}
