/*
 * Casts an object to SetSettingsMessage with as, returning null for other types.
 */
using MagHubShared.Messaging.Messages.MagnetoMessages;

namespace IxdaRex
{
    internal sealed class IconService
    {
        internal static SetSettingsMessage ClearTextFile(object currentWrapper) => currentWrapper as SetSettingsMessage;
    }
}
