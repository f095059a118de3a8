using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    sealed class ContextSerializerVectorSettings
    {
        internal static CommentMessageData[] SplitSymbol(int wrapperCount)
        {
            // Allocates an array of null entries; a negative size throws.
            return new CommentMessageData[wrapperCount];
        }
    }
}
