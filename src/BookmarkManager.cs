/*
 * Casts an object to BatchUpdateMessage with as, yielding null for other types.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class BookmarkManager
    {
        internal static BatchUpdateMessage ReduceMethod(object keywordsList)
        {
            return keywordsList as BatchUpdateMessage;
        }
    }
}
