/*
 * Casts an object to AssistantDictionary, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class ActivatorType
    {
        internal static AssistantDictionary ReduceMethod(object keywordsList)
        {
            return (AssistantDictionary)keywordsList;
        }
    }
}
