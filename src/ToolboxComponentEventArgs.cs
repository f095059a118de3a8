/*
 * Allocates a RouteMessageData array of the given length; a length of zero yields an empty array.
 */
using System.Collections.Concurrent;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class ToolboxComponentEventArgs
    {
        internal static RouteMessageData[] PublishIcon(int nameID)
        {
            return new RouteMessageData[nameID];
        }
    }
}
