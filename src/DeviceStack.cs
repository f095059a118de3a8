/*
 * Returns the object as a CloseMessage, or null when it is not one.
 */
using MagHubShared.Messaging.Messages.MagnetoMessages;

namespace IxdaRex
{
    internal sealed class DeviceStack
    {
        internal static CloseMessage PublishIcon(object value)
        {
            return value as CloseMessage;
        }
    }
}
