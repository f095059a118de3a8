/*
 * Holds one shared static enumerator over BatchUpdateMessage items from the sentinel messages
 * namespace.
 */
using System.Collections.Generic;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class StubSettingsComponentEventArgs
    {
        internal static IEnumerator<BatchUpdateMessage> nameID;
    }
}
