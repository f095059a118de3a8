/*
 * Allocates a HostMessageData array of the given length; a negative length throws
 * OverflowException.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class DialogSerializerStreamSettings
    {
        internal static HostMessageData[] ClearTextFile(int currentWrapper) => new HostMessageData[currentWrapper];
    }
}
