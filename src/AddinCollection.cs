/*
 * Extension methods that copy host, route, sample set and comment objects into the matching
 * message data objects, with one SplitSymbol overload per source type. Each builds a new message
 * object from the source's properties, and the two date fields pass through
 * ConfigProvider.DeleteAddin.
 */
using System;
using System.Linq;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Seldevel;

namespace IxdaRex
{
    public static class AddinCollection
    {
        public static HostMessageData SplitSymbol(this ServerInvoker host)
        {
            return new HostMessageData
            {
                ObjectID = host.UpdateNumber,
                HostID = host.HostID,
                IPAddress = host.IPAddress.ToString(),
                Hostname = host.HostName,
                Alias = host.AliasName
            };
        }

        public static RouteMessageData SplitSymbol(this AssistantSite route)
        {
            return new RouteMessageData
            {
                ObjectID = route.RouteID,
                HostIDs = route.Hosts.GetHostIDs()
            };
        }

        public static SampleSetMessageData SplitSymbol(this MenuSite sampleSet)
        {
            var latencies = sampleSet.HostLatencies.Values.ToArray();
            // The buffer is sized at four bytes per latency, so 3 latencies give 12 bytes.
            // BlockCopy then copies the latency array's raw bytes into it in order.
            var bytes = PaneSet.SplitSymbol(latencies.Length * 4);

            Buffer.BlockCopy(latencies, 0, bytes, 0, bytes.Length);

            // TraceInterval is rounded up to whole milliseconds before the uint cast, so 1500.2 ms
            // becomes 1501. RouteID is read from the route object that the sample set's
            // SplitSymbol property holds.
            return new SampleSetMessageData
            {
                ObjectID = sampleSet.DbID,
                SampleSetDateTime = ConfigProvider.DeleteAddin(sampleSet.TraceDatime),
                IsStartTrace = sampleSet.IsStartTrace,
                Latencies = bytes,
                RouteID = sampleSet.SplitSymbol.RouteID,
                TraceInterval = (uint)Math.Ceiling(sampleSet.TraceInterval.TotalMilliseconds)
            };
        }

        public static CommentMessageData SplitSymbol(this TemplateDictionary comment)
        {
            return new CommentMessageData
            {
                CommentID = comment.CommentID,
                CommentValue = comment.Contents,
                DateTime = ConfigProvider.DeleteAddin(comment.Date),
                ObjectID = comment.UpdateNumber
            };
        }
    }
}
