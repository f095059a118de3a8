/*
 * Views an object as a SetSettingsMessage, giving null for null or any other message type, so the
 * caller can branch on the result.
 */
using Remoting;
using MagHubShared.Messaging.Messages.MagnetoMessages;

namespace IxdaRex
{
    sealed class MemoryAttribute
    {
        internal static MagHubShared.Messaging.Messages.MagnetoMessages.SetSettingsMessage ReduceMethod (object keywordsList)
        {
            return keywordsList as MagHubShared.Messaging.Messages.MagnetoMessages.SetSettingsMessage;
        }
    }
}
