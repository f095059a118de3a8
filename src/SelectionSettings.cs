/*
 * Converts an object to RouteMessageData, from the sentinel messages namespace, with as, and gives
 * null on mismatch.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class SelectionSettings
    {
        internal static RouteMessageData ReduceMethod(object keywordsList)
        {
            return keywordsList as RouteMessageData;
        }
    }
}
