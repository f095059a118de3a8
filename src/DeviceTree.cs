/*
 * Casts an object to HostMessageData[] with as; a mismatch yields null.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class DeviceTree
    {
        internal static HostMessageData[] ClearTextFile(object currentWrapper) => currentWrapper as HostMessageData[];
    }
}
