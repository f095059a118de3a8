/*
 * Allocates a CommentMessageData array of the given length with every slot at its default value; a
 * negative length throws OverflowException.
 */
using System.Collections.Concurrent;

namespace IxdaRex
{
    internal sealed class GroupResolverComponentEventArgs
    {
        internal static MagHubShared.Messaging.Messages.SentinelMessages.CommentMessageData[] PublishIcon(int nameID)
        {
            return new MagHubShared.Messaging.Messages.SentinelMessages.CommentMessageData[nameID];
        }
    }
}
