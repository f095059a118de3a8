/*
 * Casts an object to Action<SessionDeletedMessage>, throwing InvalidCastException for other
 * delegate types.
 */
using MagHubShared.Messaging.Messages.HubMessages;
using System;

namespace IxdaRex
{
    internal sealed class BookmarkCollection
    {
        internal static Action<SessionDeletedMessage> ReduceMethod(object keywordsList)
        {
            return (Action<SessionDeletedMessage>)keywordsList;
        }
    }
}
