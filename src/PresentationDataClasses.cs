/*
 * Builds chart buckets of latency samples for a time range. Holding a lock on the sample store,
 * ProjectSite.ReduceMethod locates the sample sets between two times and widens the range to whole
 * groups at each end. It then walks the sets from the highest index to the lowest and folds
 * consecutive sets with the same bucket number into one DriveSerializer, whose UpdateMemory keeps
 * the count, minimum, maximum, running average and lost count. When jitter is requested, it first
 * records the absolute latency change between neighbouring sets and afterwards averages those
 * changes over each bucket's index span. The buckets are returned wrapped in a LineTree.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using IxdaRex;
using Seldevel.Model;

using Remoting;
using MessagePack;

namespace IxdaRex
{
    /// <summary>
    /// One bucket of aggregated latency. Its figures change only through UpdateMemory or the
    /// setters, and LatencyMinimum and LatencyMaximum treat 0 as not yet set.
    /// </summary>
    [ConstructClass(ConstructType.All)]
    public class DriveSerializer : IDataPointBucket
    {
        private long period;

        public DriveSerializer()
        {
        }

        /// <summary>
        /// The period of time represented by this bucket.
        /// </summary>
        public long Period
        {
            get
            {
                return period;
            }
            set
            {
                period = value;
            }
        }


        private bool isStartTrace;

        public bool IsStartTrace
        {
            get
            {
                return isStartTrace;
            }
            set
            {
                isStartTrace = value;
            }
        }

        private int unitNumber;

        public int UnitNumber
        {
            get
            {
                return unitNumber;
            }
            set
            {
                unitNumber = value;
            }
        }

        private float firstLatency;

        public float FirstLatency
        {
            get
            {
                return firstLatency;
            }
            set
            {
                firstLatency = value;
            }
        }

        /// <summary>
        /// The minimum latency recorded for this TimePeriod object.
        /// </summary>
        private float latencyMinimum;

        public float LatencyMinimum
        {
            get
            {
                return latencyMinimum;
            }
            set
            {
                latencyMinimum = value;
            }
        }

        /// <summary>
        /// The maximum latency recorded for this TimePeriod object.
        /// </summary>
        private float latencyMaximum;

        public float LatencyMaximum
        {
            get
            {
                return latencyMaximum;
            }
            set
            {
                latencyMaximum = value;
            }
        }

        private float jitter;

        public float Jitter
        {
            get
            {
                return jitter;
            }
            set
            {
                jitter = value;
            }
        }

        /// <summary>
        /// True when NetworkSet.UncheckGroup accepts FirstLatency, which is the same test
        /// UpdateMemory uses to count a lost packet.
        /// </summary>
        public bool ReduceMethod
        {
            get
            {
                return NetworkSet.UncheckGroup(FirstLatency);
            }
        }

        /// <summary>
        /// Applies to the first latency alone the test that UpdateMemory uses to mark a bucket as
        /// not participating.
        /// </summary>
        public bool FirstIsNotParticipating
        {
            get
            {
                return NetworkSet.IncreaseActivity(FirstLatency);
            }
        }

        /// <summary>
        /// Starts at NetworkSet.pathHandle; because UpdateMemory multiplies it by a LatencyCount of
        /// zero, the first real latency replaces it.
        /// </summary>
        private float averageLatency = NetworkSet.pathHandle;

        public float AverageLatency
        {
            get
            {
                return averageLatency;
            }
            set
            {
                averageLatency = value;
            }
        }

        private short latencyCount;

        public short LatencyCount
        {
            get
            {
                return latencyCount;
            }
            set
            {
                latencyCount = value;
            }
        }

        private bool hasNotParticipating;

        public bool HasNotParticipating
        {
            get
            {
                return hasNotParticipating;
            }
            set
            {
                hasNotParticipating = value;
            }
        }

        /// <summary>
        /// The share of lost packets among all samples counted. With LatencyCount 3 and
        /// LostPacketCount 1 it gives 100 * 1 / 4 = 25. With no latencies it is 100 if any packet
        /// was lost and 0 otherwise, which also avoids dividing by zero when both counts are 0.
        /// </summary>
        public float LostPacketPc
        {
            get
            {
                if (LatencyCount == 0)
                {
                    if (LostPacketCount > 0)
                        return 100;
                    else
                        return 0;
                }
                return 100f * LostPacketCount / (LatencyCount + LostPacketCount);
            }
        }

        private short lostPacketCount;

        public short LostPacketCount
        {
            get
            {
                return lostPacketCount;
            }
            set
            {
                lostPacketCount = value;
            }
        }

        public bool UncheckGroup
        {
            get
            {
                return LostPacketCount > 0;
            }
        }

        public bool HasData
        {
            get
            {
                // A bucket that has samples still reports no data once any of its samples was
                // marked not participating.
                return LatencyCount > 0 && !HasNotParticipating;
            }
        }

        /// <summary>
        /// Sorts one latency into exactly one case, in this order: lost, not participating, or a
        /// real value that updates the minimum, maximum, count and average. Only the last case
        /// raises LatencyCount, so LostPacketPc weighs lost samples against real ones.
        /// </summary>
        public void UpdateMemory(float latency)
        {
            if (NetworkSet.UncheckGroup(latency))
            {
                LostPacketCount++;
            }
            else if (NetworkSet.IncreaseActivity(latency))
            {
                HasNotParticipating = true;
            }
            else
            {
                // Zero stands for not set, so the first real value always replaces it.
                if (LatencyMinimum == 0f || latency < LatencyMinimum)
                    LatencyMinimum = latency;
                if (LatencyMaximum == 0f || latency > LatencyMaximum)
                    LatencyMaximum = latency;
                // Rebuilds the sum from the running average. With an average of 10 over 2 samples
                // and a new value of 16, the sum is 36 and the new average is 36 / 3 = 12.
                float sum = AverageLatency * LatencyCount + latency;
                LatencyCount = (short)(LatencyCount + 1);
                AverageLatency = sum / LatencyCount;
                // A NaN average falls back to the NetworkSet.pathHandle start value.
                if (float.IsNaN(AverageLatency))
                    AverageLatency = NetworkSet.pathHandle;
            }
        }

        /// <summary>
        /// Set by ProjectSite.ReduceMethod: End holds the index of the first sample set put into
        /// the bucket and Start the last. Because the sets are walked downward, Start is never
        /// above End.
        /// </summary>
        private int sampleSetIndexEnd;

        public int SampleSetIndexEnd
        {
            get
            {
                return sampleSetIndexEnd;
            }
            set
            {
                sampleSetIndexEnd = value;
            }
        }

        private int sampleSetIndexStart;

        public int SampleSetIndexStart
        {
            get
            {
                return sampleSetIndexStart;
            }
            set
            {
                sampleSetIndexStart = value;
            }
        }
    }

    [ConstructClass(ConstructType.All)]
    public class LineTree : IDataPointBuckets
    {
        /// <summary>
        /// Starts with an empty list, so Points is not null after this constructor; the other
        /// constructor keeps whatever list it is given, null included.
        /// </summary>
        public LineTree()
        {
            Points = new List<IDataPointBucket>();
        }

        public LineTree(List<IDataPointBucket> pointList)
        {
            Points = pointList;
        }

        private List<IDataPointBucket> point;

        public List<IDataPointBucket> Points
        {
            get
            {
                return point;
            }
            set
            {
                point = value;
            }
        }
    }

    public static class ProjectSite
    {
        /// <summary>
        /// Everything runs under a lock on pathHandle, so other code that locks it cannot change
        /// the sample sets while buckets are built. versionLength and nodeMap bound the range,
        /// variableList is the bucket width in ticks, userData is passed to each route's
        /// UpdateMemory, and firstCancel turns jitter on.
        /// </summary>
        public static IDataPointBuckets ReduceMethod(ConditionAttribute keywordsList, TreeNodeStream pathHandle, int userData, DateTime versionLength, DateTime nodeMap, long variableList, bool firstCancel)
        {
            // With jitter, 16 sets of padding are requested, matching the up to 16 earlier sets
            // the jitter pass reads before startIndex.
            int padding = firstCancel ? 16 : 2;
            lock (pathHandle)
            {
                keywordsList.EnsureSampleRangeLoaded(versionLength, nodeMap, padding, -1);

                // An empty store returns an empty result instead of searching an empty index.
                if (pathHandle.SampleSets.Count == 0)
                    return new LineTree();

                // Sizes the list for the expected number of buckets, which is the span's ticks
                // divided by the bucket width.
                List<IDataPointBucket> buckets = new List<IDataPointBucket>((int)(DirectoryLoader.ReduceMethod(nodeMap, versionLength).Ticks / variableList));
                int startIndex = pathHandle.SampleSets.TestActivity(versionLength);
                // A negative result is complemented into a position, so -4 becomes 3, and then
                // stepped back one so that the set just before versionLength is included.
                if (startIndex < 0)
                {
                    startIndex = ~startIndex;
                    if (startIndex > 0)
                        startIndex -= 1;
                }
                int endIndex = pathHandle.SampleSets.TestActivity(nodeMap);
                if (endIndex < 0)
                {
                    endIndex = ~endIndex;
                    if (endIndex > 0)
                        endIndex -= 1;
                }
                // Takes in any further sets whose SaveStore time is still before nodeMap.
                while (endIndex + 1 < pathHandle.SampleSets.Count && pathHandle.SampleSets.SaveStore[endIndex + 1].Ticks < nodeMap.Ticks)
                    ++endIndex;

                long currentStart = -1;
                // Walks backward and takes in each earlier set whose PluginLoader.UncheckGroup
                // value in ticks equals that of the set just before startIndex, so the first group
                // is not cut partway.
                for (int i = startIndex - 1; i >= 0; --i)
                {
                    long setStart = PluginLoader.UncheckGroup(pathHandle.SampleSets.SaveStore[i], variableList).Ticks;
                    if (currentStart == -1)
                        currentStart = setStart;
                    if (currentStart != setStart)
                        break;
                    startIndex = i;
                }

                long currentEnd = -1;
                // Does the same forward from endIndex, so the last group of equal values is taken
                // in whole.
                for (int i = endIndex + 1; i < pathHandle.SampleSets.Count; ++i)
                {
                    long setStart = PluginLoader.UncheckGroup(pathHandle.SampleSets.SaveStore[i], variableList).Ticks;
                    if (currentEnd == -1)
                        currentEnd = setStart;
                    if (currentEnd != setStart)
                        break;
                    endIndex = i;
                }

                // Caches the ushort found for each RouteID. Only complete routes are cached, so an
                // incomplete route is resolved again for every set.
                System.Collections.Generic.Dictionary<long, ushort> routes = new System.Collections.Generic.Dictionary<long, ushort>();
                DriveSerializer builder = new DriveSerializer();
                // int.MinValue matches no bucket number, so the first set always opens a new
                // bucket.
                builder.UnitNumber = int.MinValue;

                // Without jitter this array is never read, since the jitter pass below runs only
                // when firstCancel is set.
                float[] dataForPreviousRoutes = Project.keywordsList;
                int previousRoutesStart = -1;

                if (firstCancel)
                {
                    // Starts up to 16 sets before startIndex, clamped at 0, so the first buckets
                    // have earlier differences to average.
                    previousRoutesStart = Math.Max(0, startIndex - 16);
                    dataForPreviousRoutes = new float[endIndex - previousRoutesStart + 1];

                    float previousLatency = -1;

                    for (int i = previousRoutesStart; i <= endIndex; ++i)
                    {
                        MenuList launchSettings = pathHandle.SampleSets.QuoteLine[i];

                        ushort curRouteID = 0;
                        if (!routes.TryGetValue(launchSettings.ReduceMethod.RouteID, out curRouteID))
                        {
                            // A failed lookup stores 0, which below means the set has no latency
                            // for this host.
                            if (launchSettings.ReduceMethod.UpdateMemory(userData, out curRouteID))
                            {
                                if (launchSettings.ReduceMethod.IsComplete)
                                    routes.Add(launchSettings.ReduceMethod.RouteID, curRouteID);
                            }
                            else
                            {
                                curRouteID = 0;
                                if (launchSettings.ReduceMethod.IsComplete)
                                    routes.Add(launchSettings.ReduceMethod.RouteID, curRouteID);
                            }
                        }
                        float thisLatency;
                        if (curRouteID == 0 || !launchSettings.HostLatencies.TryGetValue(curRouteID, out thisLatency))
                            thisLatency = NetworkSet.pathHandle;

                        // Stays NaN unless both this latency and the previous one are at least
                        // zero, so missing values never count toward jitter; for example, 20
                        // followed by 27 gives 7.
                        float latencyDifference = float.NaN;
                        if (thisLatency >= 0 && previousLatency >= 0)
                            latencyDifference = Math.Abs(thisLatency - previousLatency);
                        previousLatency = thisLatency;

                        dataForPreviousRoutes[i - previousRoutesStart] = latencyDifference;
                    }
                }

                // Walks from the highest index down to startIndex, so each bucket's first set is
                // its highest index.
                for (int i = endIndex; i >= startIndex; --i)
                {
                    MenuList launchSettings = pathHandle.SampleSets.QuoteLine[i];

                    ushort curRouteID = 0;
                    if (!routes.TryGetValue(launchSettings.ReduceMethod.RouteID, out curRouteID))
                    {
                        if (launchSettings.ReduceMethod.UpdateMemory(userData, out curRouteID))
                        {
                            if (launchSettings.ReduceMethod.IsComplete)
                                routes.Add(launchSettings.ReduceMethod.RouteID, curRouteID);
                        }
                        else
                        {
                            curRouteID = 0;
                            if (launchSettings.ReduceMethod.IsComplete)
                                routes.Add(launchSettings.ReduceMethod.RouteID, curRouteID);
                        }
                    }
                    float thisLatency;
                    if (curRouteID == 0 || !launchSettings.HostLatencies.TryGetValue(curRouteID, out thisLatency))
                    {
                        // A set with no latency for the route is skipped while it is incomplete;
                        // once complete, it is counted with NetworkSet.pathHandle.
                        if (!launchSettings.IsComplete)
                            continue;
                        thisLatency = NetworkSet.pathHandle;
                    }

                    DriveSerializer bucket;

                    // The bucket number is the tick span from nodeMap to the set's time, rounded
                    // through PluginLoader.UncheckGroup and divided by the bucket width. Only a
                    // set whose number equals the current builder's joins it; any other opens a
                    // new bucket, even if an earlier bucket had the same number.
                    int bucketNum = (int)(DirectoryLoader.ReduceMethod(nodeMap, PluginLoader.UncheckGroup(launchSettings.TraceDatime, variableList)).Ticks / variableList);
                    if (bucketNum == builder.UnitNumber)
                    {
                        bucket = builder;
                    }
                    else
                    {
                        builder = new DriveSerializer()
                        {
                            FirstLatency = thisLatency
                        };
                        builder.IsStartTrace = launchSettings.IsStartTrace;
                        builder.SampleSetIndexEnd = i;
                        builder.UnitNumber = bucketNum;

                        bucket = builder;

                        buckets.Add(bucket);
                    }
                    // Each set overwrites Period, so the last set added decides it, but it never
                    // falls below variableList.
                    bucket.Period = Math.Max(launchSettings.TraceInterval.Ticks, variableList);
                    bucket.UpdateMemory(thisLatency);
                    bucket.IsStartTrace |= launchSettings.IsStartTrace;
                    bucket.SampleSetIndexStart = i;
                }

                if (firstCancel)
                {
                    for (int i = 0; i < buckets.Count; ++i)
                    {
                        DriveSerializer dtl = (DriveSerializer)buckets[i];
                        // Reads at least 16 differences, or the bucket's index span if that is
                        // larger, counting back from SampleSetIndexEnd. For example, End 40, Start
                        // 35 and previousRoutesStart 20 read positions 20 down to 5.
                        int lenForJitter = Math.Max(16, dtl.SampleSetIndexEnd - dtl.SampleSetIndexStart);

                        float jitterSum = 0;
                        float jitterCount = 0;
                        for (int j = 0; j < lenForJitter; ++j)
                        {
                            int lookup = dtl.SampleSetIndexEnd - j - previousRoutesStart;

                            if (lookup >= 0 && lookup < dataForPreviousRoutes.Length)
                            {
                                float difference = dataForPreviousRoutes[lookup];
                                if (!float.IsNaN(difference))
                                {
                                    jitterSum += difference;
                                    ++jitterCount;
                                }
                            }
                        }

                        // A bucket with no usable difference gets a jitter of 0.
                        dtl.Jitter = jitterCount == 0 ? 0 : jitterSum / jitterCount;
                    }
                }

                return new LineTree(buckets);
            }
        }
    }
}
