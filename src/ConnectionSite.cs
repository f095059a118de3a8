/*
 * Casts an object to Action<LndDataMessage>; null passes through, and any other type throws
 * InvalidCastException.
 */
using System;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class ConnectionSite
    {
        internal static Action<LndDataMessage> HideFile(object queryPosition) => (Action<LndDataMessage>) queryPosition;
    }
}
