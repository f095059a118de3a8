/*
 * Resets the caller's awaiter for a SentinelConnectionHandshakeResponse task to default through
 * the reference, leaving the awaited task itself unaffected.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class DockingPaneListPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<MagHubShared.Messaging.Messages.HubMessages.SentinelConnectionHandshakeResponse> queryPosition) => queryPosition = default;
    }
}
