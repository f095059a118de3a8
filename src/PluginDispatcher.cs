using System;
using System.Linq;
using Remoting;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// Notice that a summary changed, identified by host, collector and summary guid, with the kind
    /// of change.
    /// </summary>
    [ConstructClass(ConstructType.All)]
    public class PluginStack : ISummaryChangedEventArgs
    {
        public SummaryChangeType ChangeType { get; set; }
        public int HostID { get; set; }
        public string CollectorID { get; set; }
        public string SummaryGuid { get; set; }
    }

    [ConstructClass(ConstructType.All)]
    public class ProjectInvoker : ITraceEventArgs
    {
        /// <summary>
        /// Sets only the identifying fields. The rest keep type defaults (zero, false, null
        /// RouteHosts) until assigned.
        /// </summary>
        public ProjectInvoker(string collectorID, int hostID, DateTime traceDate)
        {
            CollectorID = collectorID;
            HostID = hostID;
            TraceDate = traceDate;
        }

        /// <summary>
        /// A parameterless constructor lets serializers and object initializers build the notice.
        /// </summary>
        public ProjectInvoker() { }

        public string CollectorID { get; set; }
        public int HostID { get; set; }
        public DateTime TraceDate { get; set; }
        public TimeSpan TraceInterval { get; set; }
        public int HopNumber { get; set; }
        public bool TraceComplete { get; set; }
        public int[] RouteHosts { get; set; }
        public float Latency { get; set; }
        public long TraceNumber { get; set; }
    }
}
