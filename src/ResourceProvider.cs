/*
 * Holds one internal static WindowEditor slot that the whole assembly shares.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class ResourceProvider
    {
        internal static WindowEditor keywordsList;
    }
}
