/*
 * Casts an object to HostMessageData with as, yielding null for other types.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class Assistant
    {
        internal static HostMessageData ReduceMethod(object keywordsList)
        {
            return keywordsList as HostMessageData;
        }
    }
}
