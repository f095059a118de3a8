/*
 * Casts an object to ClientStream, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class QueueSet
    {
        internal static ClientStream ReduceMethod(object keywordsList)
        {
            return (ClientStream)keywordsList;
        }
    }
}
