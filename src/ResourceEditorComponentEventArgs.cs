/*
 * Allocates a SampleSetMessageData array of the given length; a negative length throws
 * OverflowException.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class ResourceEditorComponentEventArgs
    {
        internal static SampleSetMessageData[] PublishIcon(int nameID)
        {
            return new SampleSetMessageData[nameID];
        }
    }
}
