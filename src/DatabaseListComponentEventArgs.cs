/*
 * Allocates a HostMessageData array of the given length; a negative length throws
 * OverflowException.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class DatabaseListComponentEventArgs
    {
        internal static HostMessageData[] PublishIcon(int length)
        {
            return new HostMessageData[length];
        }
    }
}
