using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    /// <summary>
    /// Allocates a CommentMessageData array of the given length; a negative length throws
    /// OverflowException.
    /// </summary>
    internal sealed class FileLoaderStreamSettings
    {
        internal static CommentMessageData[] ClearTextFile(int currentWrapper) => new CommentMessageData[currentWrapper];
    }
}
