/*
 * Resets a List<SampleSetMessageData> enumerator passed by ref to its default value, so it is
 * attached to no list.
 */
using System.Collections.Generic;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class DeploymentStreamComponentEventArgs
    {
        internal static void PublishIcon(ref List<SampleSetMessageData>.Enumerator enumerator)
        {
            enumerator = default(List<SampleSetMessageData>.Enumerator);
        }
    }
}
