/*
 * Casts an object to HostMessageData[] with as; array covariance also accepts arrays of derived
 * element types.
 */
using MagHubShared.Messaging.Messages.HubMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class ActivitySite
    {
        internal static HostMessageData[] ReduceMethod(object keywordsList)
        {
            return keywordsList as HostMessageData[];
        }
    }
}
