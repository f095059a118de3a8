/*
 * Allocates a CommentMessageData array of the given length with each element at its default value;
 * negative lengths throw OverflowException.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    sealed class IconScopeDeviceStream
    {
        internal static MagHubShared.Messaging.Messages.SentinelMessages.CommentMessageData[] ReduceMethod (int keywordsList)
        {
            return new MagHubShared.Messaging.Messages.SentinelMessages.CommentMessageData[keywordsList];
        }
    }
}
