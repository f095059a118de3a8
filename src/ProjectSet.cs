/*
 * Models one hop of a traced route: its hop number, host, address, name and a live statistics
 * object. Each Update method stores new input and returns true only when something visible
 * changed, so a caller can decide whether to refresh. Stats-backed settings keep a local copy and
 * also write into Stats when it exists. Their getters read from Stats and fall back to the local
 * copy. Read-only metrics return NaN or zero until UpdateStats has supplied a Stats object.
 */
using System;
using System.Net;
using System.Numerics;
using Seldevel.Controller;
using Seldevel.Model;

namespace IxdaRex
{
    public class ProjectSet
    {
        private IHost host;
        private int hop;
        private string configName = string.Empty;
        private string sentinelName = string.Empty;
        private IRouteHostStat stats;
        private CollectorStatus collectorStatus;
        private bool hasAlert;
        private ICollector collector;
        private IPAddress ip;
        private BigInteger ipInt;
        private string ipString;
        private string name;
        private float routeMaxLatency;
        private bool zeroSamplesInSet;
        private bool hasTimegraph;
        private bool hasResponded;
        private bool isEndPoint;
        private DateTime startTime;
        private DateTime endTime;
        /// <summary>
        /// Replaced as a pair by UpdateValues, which reports whether either one differs.
        /// </summary>
        public ActivityStream FirstValue;
        public ActivityStream SecondValue;

        public ProjectSet(int hop)
        {
            // Assigning through the properties means IPInt and IPString are derived from
            // IPAddress.None. A NaN RouteMaxLatency means no value has been stored yet.
            this.Hop = hop;
            this.IP = IPAddress.None;
            this.Name = "";
            this.RouteMaxLatency = float.NaN;
            this.HasResponded = false;
        }

        public IHost Host
        {
            get => this.host;
            set => this.host = value;
        }

        public int Hop
        {
            get => this.hop;
            set => this.hop = value;
        }

        public IRouteHostStat Stats
        {
            get => this.stats;
            private set => this.stats = value;
        }

        public string ConfigName
        {
            // With no Stats, the null-conditional yields null and the local field is returned;
            // otherwise the local value is passed to the Stats indexer as its second argument.
            get => Stats?.StatDefs.ConfigName[this.Stats, this.configName] ?? this.configName;
            set
            {
                // Storing locally first keeps the value available while Stats is still null.
                configName = value;
                if (this.Stats != null)
                    this.Stats.StatDefs.ConfigName[this.Stats] = value;
            }
        }

        public string SentinelName
        {
            get => this.Stats?.StatDefs.SentinelName[this.Stats, this.sentinelName] ?? this.sentinelName;
            set
            {
                this.sentinelName = value;
                if (this.Stats != null)
                    this.Stats.StatDefs.SentinelName[this.Stats] = value;
            }
        }

        public CollectorStatus CollectorStatus
        {
            // Same read and write pattern as ConfigName, except the indexer is not given the local
            // value.
            get => this.Stats?.StatDefs.CollectorStatus[this.Stats] ?? this.collectorStatus;
            set
            {
                this.collectorStatus = value;
                if (this.Stats != null)
                    this.Stats.StatDefs.CollectorStatus[this.Stats] = value;
            }
        }

        public bool HasAlert
        {
            get => this.Stats?.StatDefs.HasAlert[this.Stats, this.hasAlert] ?? this.hasAlert;
            set
            {
                this.hasAlert = value;
                if (this.Stats != null)
                    this.Stats.StatDefs.HasAlert[this.Stats] = value;
            }
        }

        /// <summary>
        /// NaN rather than zero marks "no data", so it is not mistaken for a 0 ms latency.
        /// </summary>
        public float LastLatency =>
            this.Stats?.StatDefs.LastLatency[this.Stats] ?? float.NaN;

        public float Average =>
            this.Stats?.StatDefs.Average[this.Stats] ?? float.NaN;

        public float Minimum
        {
            get => this.Stats?.StatDefs.Minimum[this.Stats] ?? float.NaN;
        }

        public float Maximum =>
            this.Stats?.StatDefs.Maximum[this.Stats] ?? float.NaN;

        public int TotalPacketCount =>
            this.Stats?.StatDefs.TotalPacketCount[this.Stats] ?? 0;

        public int LostPacketCount =>
            this.Stats?.StatDefs.LostPacketCount[this.Stats] ?? 0;

        /// <summary>
        /// For example, 10 sent and 3 lost gives 7; with no Stats both counts are 0, giving 0.
        /// </summary>
        public int GoodPacketCount => 
            TotalPacketCount - LostPacketCount;

        public ICollector Collector
        {
            get => this.collector;
            set => this.collector = value;
        }

        public IPAddress IP
        {
            get => this.ip;
            set
            {
                this.ip = value;
                // Setting IP also refreshes the numeric and string forms, so the three stay
                // consistent; a null value would reach UpdateMemory and ClearTemplate.
                this.IPInt = value.UpdateMemory();
                this.IPString = EmulatorType.ClearTemplate(value);
            }
        }

        public BigInteger IPInt
        {
            get => this.ipInt;
            private set => this.ipInt = value;
        }

        public string IPString
        {
            get => this.ipString;
            private set => this.ipString = value;
        }

        public string Name
        {
            get => this.name;
            private set => this.name = value;
        }

        public float RouteMaxLatency
        {
            get => this.routeMaxLatency;
            private set => this.routeMaxLatency = value;
        }

        public bool ZeroSamplesInSet
        {
            get => this.zeroSamplesInSet;
            private set => this.zeroSamplesInSet = value;
        }

        public bool HasTimegraph
        {
            get => this.hasTimegraph;
            set => this.hasTimegraph = value;
        }

        public bool HasResponded
        {
            get => this.hasResponded;
            private set => this.hasResponded = value;
        }

        public bool IsEndPoint
        {
            get => this.isEndPoint;
            private set => this.isEndPoint = value;
        }

        public DateTime StartTime
        {
            get => this.startTime;
            private set => this.startTime = value;
        }

        public DateTime EndTime
        {
            get => this.endTime;
            private set => this.endTime = value;
        }
        
        public float PacketLoss => 
            (TotalPacketCount > 0) ? (float)LostPacketCount / TotalPacketCount * 100.0f : 0.0f;

        public bool ShouldDrawPacketLoss =>
            PacketLoss > 0 && !Host.IsEmpty();

        public bool Update(int hop, bool isEndPoint, IHost host)
        {
            // Any null host, old or new, counts as a host change, so passing null resets the hop
            // even if the host was already null.
            bool hostChanged = (this.Host == null || host == null || this.Host.HostID != host.HostID);

            string newName = host == null ? MemoryTree.SplitSymbol(11894) : host.PreferredName;
            // All comparisons use the old values, so they must run before the assignments below.
            // The IP is compared only for a non-null host, and hosts are compared by reference.
            bool changed = this.IsEndPoint != isEndPoint
                || this.Hop != hop
                || host != null && !Equals(this.IP, host.IPAddress)
                || this.Name != newName
                || this.Host != host;
            this.IsEndPoint = isEndPoint;
            this.Hop = hop;
            this.IP = host != null ? host.IPAddress : IPAddress.None;
            this.Name = newName;
            this.Host = host;
            // Reset runs after the new host is stored and clears history that belonged to the
            // previous host.
            if (hostChanged)
                this.Reset();

            return changed;
        }

        /// <summary>
        /// Stats stays assigned but is cleared in place, so the metric getters read the cleared
        /// values rather than NaN.
        /// </summary>
        public void Reset()
        {
            this.HasResponded = false;
            this.SetTimeRange(DateTime.MinValue, DateTime.MinValue);
            this.Stats?.ClearStats();
        }

        /// <summary>
        /// Nulls sort before non-nulls. Values of different types return -1 in either order.
        /// Strings are compared ordinally after DiskOptions.SplitSymbol, and any other value is
        /// unboxed as float, which throws for other boxed types.
        /// </summary>
        private int Compare(object first, object second)
        {
            if (first == null && second == null)
                return 0;
            if (first == null)
                return -1;
            if (second == null)
                return 1;

            if (first.GetType() != second.GetType())
                return -1;

            if (first is string)
                return string.CompareOrdinal(DiskOptions.SplitSymbol(first), DiskOptions.SplitSymbol(second));

            return CompareFloat((float)first, (float)second);
        }

        private int CompareFloat(float first, float second)
        {
            // When ReduceMethod reports a match under OptionsTable.DataConditioning the values
            // count as equal; otherwise a NaN on either side gives -1, since > is false.
            if (NetworkSet.ReduceMethod(first, second, OptionsTable.DataConditioning))
            {
                return 0;
            }

            return first > second ? +1 : -1;
        }

        public bool UpdateStats(IRouteHostStat newStats)
        {
            // The !HasResponded check comes first so this.Stats is not read before the first stats
            // arrive; HasResponded turns true only below, just before Stats is set. Only total
            // count, jitter, latencies, config name and collector status are compared, so a change
            // only in lost count or alert flag is not reported.
            bool changed =
                !this.HasResponded
                    ||
                    this.Stats.StatDefs.TotalPacketCount[this.Stats] - newStats.StatDefs.TotalPacketCount[newStats] != 0
                    || CompareFloat(this.Stats.StatDefs.Jitter[this.Stats], newStats.StatDefs.Jitter[newStats]) != 0
                    || CompareFloat(this.Stats.StatDefs.LastLatency[this.Stats], newStats.StatDefs.LastLatency[newStats]) != 0
                    || CompareFloat(this.Stats.StatDefs.Average[this.Stats], newStats.StatDefs.Average[newStats]) != 0
                    || CompareFloat(this.Stats.StatDefs.Minimum[this.Stats], newStats.StatDefs.Minimum[newStats]) != 0
                    || CompareFloat(this.Stats.StatDefs.Maximum[this.Stats], newStats.StatDefs.Maximum[newStats]) != 0
                    || String.Compare(this.Stats.StatDefs.ConfigName[this.Stats], newStats.StatDefs.ConfigName[newStats], StringComparison.InvariantCulture) !=
                    0
                    || this.Stats.StatDefs.CollectorStatus[this.Stats].CompareTo(newStats.StatDefs.CollectorStatus[newStats]) != 0;

            this.HasResponded = true;

            // Comparison uses the old Stats, so replacing it must come after.
            this.SetTimeRange(newStats.RangeStart, newStats.RangeEnd);
            this.Stats = newStats.DeleteAddin();

            return changed;
        }

        public bool UpdateValues(ActivityStream firstValue, ActivityStream secondValue)
        {
            // Assignment happens whether or not anything changed.
            bool changed = (!ActivityStream.ReduceMethod(this.FirstValue, firstValue, OptionsTable.DataConditioning) ||
                       !ActivityStream.ReduceMethod(this.SecondValue, secondValue, OptionsTable.DataConditioning));
            this.FirstValue = firstValue;
            this.SecondValue = secondValue;
            return changed;
        }

        public bool UpdateRouteMaxLatency(float routeMaxLatency)
        {
            // The first call after construction compares against the initial NaN.
            bool changed = !NetworkSet.ReduceMethod(routeMaxLatency, this.RouteMaxLatency, OptionsTable.DataConditioning);
            this.RouteMaxLatency = routeMaxLatency;
            return changed;
        }

        /// <summary>
        /// Returns true only on an actual flip of the flag.
        /// </summary>
        public bool UpdateZeroSamplesInSet(bool zeroSamplesInSet)
        {
            if (this.ZeroSamplesInSet != zeroSamplesInSet)
            {
                this.ZeroSamplesInSet = zeroSamplesInSet;
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool UpdateHasTimegraph(bool hasTimegraph)
        {
            if (this.HasTimegraph != hasTimegraph)
            {
                this.HasTimegraph = hasTimegraph;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Host must be a non-null AssistantDictionary, or the casts below throw.
        /// </summary>
        public bool UpdateNames(string aliasName, string hostName)
        {
            ((AssistantDictionary)this.Host).AliasName = aliasName;
            ((AssistantDictionary)this.Host).HostName = hostName;
            // Name is re-read from PreferredName after both names are set, and true is returned
            // only if it differs.
            string preferredName = this.Host.PreferredName;

            if (this.Name != preferredName)
            {
                this.Name = preferredName;
                return true;
            }

            return false;
        }

        /// <summary>
        /// No ordering check is made between start and end; Reset passes DateTime.MinValue for
        /// both.
        /// </summary>
        public void SetTimeRange(DateTime start, DateTime end)
        {
            this.StartTime = start;
            this.EndTime = end;
        }
    }
}
