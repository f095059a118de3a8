/*
 * Casts an object to PaneList, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class QueueService
    {
        internal static PaneList ReduceMethod(object keywordsList)
        {
            return (PaneList)keywordsList;
        }
    }
}
