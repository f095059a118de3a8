/*
 * Casts an object to ResourceSet, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class ClientManager
    {
        internal static ResourceSet ReduceMethod(object keywordsList)
        {
            return (ResourceSet)keywordsList;
        }
    }
}
