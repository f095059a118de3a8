/*
 * Soft-casts an object to AssistantCollection, giving null on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class NetworkQueue
    {
        internal static AssistantCollection ReduceMethod(object keywordsList)
        {
            return keywordsList as AssistantCollection;
        }
    }
}
