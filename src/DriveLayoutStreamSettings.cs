/*
 * Allocates a RouteMessageData array of the given length; a negative length throws
 * OverflowException.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class DriveLayoutStreamSettings
    {
        internal static RouteMessageData[] ClearTextFile(int currentWrapper) => new RouteMessageData[currentWrapper];
    }
}
