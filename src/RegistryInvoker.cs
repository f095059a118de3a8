/*
 * Casts an object to FormDictionary, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class RegistryInvoker
    {
        internal static FormDictionary ReduceMethod(object keywordsList)
        {
            return (FormDictionary)keywordsList;
        }
    }
}
