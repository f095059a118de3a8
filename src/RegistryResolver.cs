/*
 * Casts an object to QueueToken, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class RegistryResolver
    {
        internal static QueueToken ReduceMethod(object keywordsList)
        {
            return (QueueToken)keywordsList;
        }
    }
}
