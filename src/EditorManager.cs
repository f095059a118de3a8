/*
 * Casts an object to CommentMessageData[] with as; a mismatch yields null.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class EditorManager
    {
        internal static CommentMessageData[] ClearTextFile(object currentWrapper) => currentWrapper as CommentMessageData[];
    }
}
