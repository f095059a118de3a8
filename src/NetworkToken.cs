using System;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// Result of a single route trace collection for one host.
    /// </summary>
    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class NetworkToken : ITraceEventArgs
    {
        private string _CollectorID;
        private int _HostID;
        private DateTime _TraceDate;
        private TimeSpan _TraceInterval;
        private int _HopNumber;
        private bool _TraceComplete;
        /// <summary>
        /// Null until it is assigned.
        /// </summary>
        private int[] _RouteHosts;
        private float _Latency;
        /// <summary>
        /// Stays 0 unless it is set.
        /// </summary>
        private long _TraceNumber = 0;

        public NetworkToken(string collectorID, int hostID, DateTime traceDate)
        {
            CollectorID = collectorID;
            HostID = hostID;
            TraceDate = traceDate;
        }

        /// <summary>
        /// Parameterless constructor needed for construction through properties.
        /// </summary>
        public NetworkToken()
        {
        }

        public string CollectorID
        {
            get => _CollectorID;
            set => _CollectorID = value;
        }

        public int HostID
        {
            get => _HostID;
            set => _HostID = value;
        }

        public DateTime TraceDate
        {
            get => _TraceDate;
            set => _TraceDate = value;
        }

        public TimeSpan TraceInterval
        {
            get => _TraceInterval;
            set => _TraceInterval = value;
        }

        public int HopNumber
        {
            get => _HopNumber;
            set => _HopNumber = value;
        }

        public bool TraceComplete
        {
            get => _TraceComplete;
            set => _TraceComplete = value;
        }

        public int[] RouteHosts
        {
            get => _RouteHosts;
            set => _RouteHosts = value;
        }

        public float Latency
        {
            get => _Latency;
            set => _Latency = value;
        }

        public long TraceNumber { get => _TraceNumber;
        set => _TraceNumber = value;
        }
    }
}
