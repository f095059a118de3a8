/*
 * Casts an object to QueueEventArgs, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class ProjectTree
    {
        internal static QueueEventArgs ReduceMethod(object keywordsList)
        {
            return (QueueEventArgs)keywordsList;
        }
    }
}
