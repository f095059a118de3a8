/*
 * Casts an object to AssistantCollection, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class ActionFactoryDeviceStream
    {
        internal static AssistantCollection ReduceMethod(object keywordsList)
        {
            return (AssistantCollection)keywordsList;
        }
    }
}
