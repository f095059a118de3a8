/*
 * Represents one trace sample: a route, timing fields, flags and a per-hop latency table built
 * from the route's hosts. Host lookups go through the route's Hosts to get a hop number, then read
 * that hop in HostLatencies while holding a lock on the table. The full constructor makes the
 * trace time UTC and takes the route through the ReduceMethod property, which keeps the route's
 * own counter in step.
 */
using System;

namespace IxdaRex
{
    public class MenuList
    {
        private long traceNumber;
        private int dbId;
        private PartitionEventArgs route;
        private bool routeChanged;
        private bool isComplete;
        private bool isStartTrace;
        private bool targetPositionerResponded;
        private DateTime traceDatime;
        private TimeSpan traceInterval;
        private OptionsToken hostLatencies;

        public MenuList()
        {
        }

        /// <summary>
        /// An Unspecified trace time is relabelled as UTC without shifting it, and a Local one is
        /// rejected. The route goes through the ReduceMethod property, so its counter rises by one.
        /// </summary>
        public MenuList(bool resumeStatistics, DateTime traceDate, TimeSpan traceInterval, PartitionEventArgs route)
        {
            if (route == null)
                throw new Exception(ImageStream.ReduceMethod(60780));
            if (traceDate.Kind == DateTimeKind.Unspecified)
                traceDate = DateTime.SpecifyKind(traceDate, DateTimeKind.Utc);
            if (traceDate.Kind != DateTimeKind.Utc)
                throw new Exception(String.Format(ImageStream.ReduceMethod(60861), traceDate.Kind));
            IsStartTrace = resumeStatistics;
            TraceDatime = traceDate;
            TraceInterval = traceInterval;
            ReduceMethod = route;
            HostLatencies = OptionsToken.ReduceMethod(route.Hosts);
        }

        /// <summary>
        /// Builds a sample with no trace time (MinValue) and zero interval. The route is stored
        /// straight in the field, so its counter is left unchanged here.
        /// </summary>
        public MenuList(PartitionEventArgs route)
        {
            if (route == null)
                throw new Exception(ImageStream.ReduceMethod(61003));
            IsStartTrace = false;
            TraceDatime = DateTime.MinValue;
            TraceInterval = TimeSpan.Zero;
            this.route = route;
            HostLatencies = OptionsToken.ReduceMethod(route.Hosts);
        }

        public long TraceNumber
        {
            get
            {
                return traceNumber;
            }
            set
            {
                traceNumber = value;
            }
        }

        public int DbID
        {
            get
            {
                return dbId;
            }
            set
            {
                dbId = value;
            }
        }

        /// <summary>
        /// Setting the same route again does nothing. Otherwise the old route's counter drops by
        /// one and the new one's rises by one, so the new value must be non-null because it is
        /// incremented without a check.
        /// </summary>
        public PartitionEventArgs ReduceMethod
        {
            get
            {
                return route;
            }
            set
            {
                if (route == value)
                    return;
                if (route != null)
                    route.ReduceMethod--;
                route = value;
                route.ReduceMethod++;
            }
        }

        public bool RouteChanged
        {
            get
            {
                return routeChanged;
            }
            set
            {
                routeChanged = value;
            }
        }

        public bool IsComplete
        {
            get
            {
                return isComplete;
            }
            set
            {
                isComplete = value;
            }
        }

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

        public bool TargetPositionerResponded
        {
            get
            {
                return targetPositionerResponded;
            }
            set
            {
                targetPositionerResponded = value;
            }
        }

        public DateTime TraceDatime
        {
            get
            {
                return traceDatime;
            }
            set
            {
                traceDatime = value;
            }
        }

        public TimeSpan TraceInterval
        {
            get
            {
                return traceInterval;
            }
            set
            {
                traceInterval = value;
            }
        }

        public OptionsToken HostLatencies
        {
            get
            {
                return hostLatencies;
            }
            set
            {
                hostLatencies = value;
            }
        }

        /// <summary>
        /// Yields true and the latency only when the host maps to a hop number and that hop has an
        /// entry. On either miss the result is false with latency 0. Only the table read holds the
        /// lock.
        /// </summary>
        public bool UncheckGroup(AssistantDictionary host, out float latency)
        {
            ushort hopNumber;
            if (ReduceMethod.Hosts.TryGetHopNumber(host, out hopNumber))
                lock (HostLatencies)
                    if (HostLatencies.TryGetValue(hopNumber, out latency))
                        return true;
            latency = 0;
            return false;
        }

        /// <summary>
        /// Does the same two-step lookup as UncheckGroup, but returns NetworkSet.userData instead
        /// of failing when the host has no hop or the hop has no latency. The whole lookup runs
        /// under the table lock.
        /// </summary>
        public float UpdateMemory(AssistantDictionary host)
        {
            lock (HostLatencies)
            {
                ushort hopNumber;
                if (ReduceMethod.Hosts.TryGetHopNumber(host, out hopNumber))
                {
                    float latency;
                    if (HostLatencies.TryGetValue(hopNumber, out latency))
                        return latency;
                    return NetworkSet.userData;
                }
                return NetworkSet.userData;
            }
        }

        /// <summary>
        /// Formats the stored latency for a hop through NetworkSet.UnregisterView with argument 2.
        /// It indexes the table directly, without the lock.
        /// </summary>
        public string LoadPackage(ushort hopNumber)
        {
            return NetworkSet.UnregisterView(HostLatencies[hopNumber], 2, ImageStream.ReduceMethod(13561), TreeNodeDesigner.keywordsList);
        }

        /// <summary>
        /// Writes a hop's latency into the table only while the sample is not complete. After
        /// IsComplete is set, any write throws with the hop number in the message.
        /// </summary>
        private void ClearOutline(ushort hopNumber, float latency)
        {
            if (IsComplete)
                throw new Exception(String.Format(ImageStream.ReduceMethod(60536), hopNumber));
            HostLatencies.UncheckGroup(hopNumber, latency);
        }
    }
}
