/*
 * Casts an object to CommentMessageData with as, yielding null when it is another type.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class AssemblyManager
    {
        internal static CommentMessageData ReduceMethod(object keywordsList)
        {
            return keywordsList as CommentMessageData;
        }
    }
}
