/*
 * Allocates a RouteMessageData array of the given length; zero yields an empty array and a
 * negative length throws OverflowException.
 */
namespace IxdaRex
{
    internal sealed class FileCollectionPackageStack
    {
        internal static MagHubShared.Messaging.Messages.SentinelMessages.RouteMessageData[] HideFile(int queryPosition) => new MagHubShared.Messaging.Messages.SentinelMessages.RouteMessageData[queryPosition];
    }
}
