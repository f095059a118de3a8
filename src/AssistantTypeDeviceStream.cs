/*
 * Casts an object to ClientFactory, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class AssistantTypeDeviceStream
    {
        internal static ClientFactory ReduceMethod(object keywordsList)
        {
            return (ClientFactory)keywordsList;
        }
    }
}
