/*
 * Casts an object to Outline, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class ClientAttribute
    {
        internal static Outline ReduceMethod(object keywordsList)
        {
            return (Outline)keywordsList;
        }
    }
}
