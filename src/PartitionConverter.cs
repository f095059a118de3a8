using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Remoting;
using Seldevel.Controller;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// A summary: hosts of several collectors shown together. It passes on the hop results, name
    /// changes and collector changes of its hosts, and reports each host added or removed.
    /// </summary>
    [HasSurrogateType(typeof(SummaryProxy))]
    public class PartitionConverter : RemotableService, ISummary
    {
        private readonly QueueEventArgs _pingServer;
        private readonly List<SummaryEntry> _hosts = new List<SummaryEntry>();
        private string _name;

        public PartitionConverter(QueueEventArgs pingServer, bool isAllTargets, IServerTransport transport, string description, string uniqueID)
            : base(transport, null, false)
        {
            _pingServer = pingServer;
            IsAllTargets = isAllTargets;
            _name = description;
            UniqueID = uniqueID;
        }

        public event ControlSite TraceHopEvent;
        public event PackageStack HostNameResolved;
        public event SelectionOptions TargetHostChanged;
        public event ResourceSet SummaryChanged;
        public event Action<string, string> SummaryRenamed;
        public event PartitionSet CollectorConfigurationChanged;
        public event ClientStream CollectorStatusChanged;

        public int DbID { get; set; }

        public string UniqueID { get; set; }

        public bool IsAllTargets { get; set; }

        public string ConfigurationID { get; set; }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value) return;
                _name = value;
                SummaryRenamed?.Invoke(UniqueID, value);
            }
        }

        public IEnumerable<ISummaryHost> Hosts
        {
            get { lock (_hosts) return _hosts.ToArray(); }
        }

        public Task SetConfigIDAsync(string configID)
        {
            ConfigurationID = configID;
            return Task.FromResult(0);
        }

        public bool AnyRequireEntireDataAggregation()
        {
            lock (_hosts) return _hosts.Any(h => h.Collector.EntireDataAggregationRequired);
        }

        /// <summary>
        /// The entry of a host in this summary, or null.
        /// </summary>
        public SummaryEntry ListNode(string collectorID, int hostID)
        {
            lock (_hosts) return _hosts.FirstOrDefault(h => h.CollectorID == collectorID && h.HostID == hostID);
        }

        public void AddHost(string collectorID, int hostID)
        {
            var collector = _pingServer.GetCollectorByID(collectorID) as ConditionAttribute;
            if (collector == null)
                throw new ArgumentException(collectorID);
            if (SaveBuilder(collector, collector.GetHost(hostID), 0))
            {
                RaiseSummaryChanged(SummaryChangeType.HostAdded, collectorID, hostID);
                RaiseSummaryChanged(SummaryChangeType.StatAdded, collectorID, hostID);
            }
        }

        /// <summary>
        /// Takes the host of the collector into the summary (dbID: its stored entry, 0 if none);
        /// false when it is there already.
        /// </summary>
        public bool SaveBuilder(ConditionAttribute collector, IHost host, int dbID)
        {
            if (host == null || ListNode(collector.CollectorID, host.HostID) != null)
                return false;
            lock (_hosts)
            {
                if (!_hosts.Any(h => h.Collector == collector))
                    Subscribe(collector);
                _hosts.Add(new SummaryEntry(collector, host.HostID) { DbID = dbID });
            }
            return true;
        }

        public void RemoveHost(string collectorID, int hostID)
        {
            SummaryEntry entry;
            lock (_hosts)
            {
                entry = _hosts.FirstOrDefault(h => h.CollectorID == collectorID && h.HostID == hostID);
                if (entry == null) return;
                _hosts.Remove(entry);
                if (!_hosts.Any(h => h.Collector == entry.Collector))
                    Unsubscribe(entry.Collector);
            }
            RaiseSummaryChanged(SummaryChangeType.HostRemoved, collectorID, hostID);
        }

        public void RemoveAllHostsFromSession(string collectorID)
        {
            SummaryEntry[] entries;
            lock (_hosts) entries = _hosts.Where(h => h.CollectorID == collectorID).ToArray();
            foreach (var entry in entries)
                RemoveHost(entry.CollectorID, entry.HostID);
        }

        public override void Dispose()
        {
            lock (_hosts)
            {
                foreach (var collector in _hosts.Select(h => h.Collector).Distinct())
                    Unsubscribe(collector);
                _hosts.Clear();
            }
            base.Dispose();
        }

        private void Subscribe(ConditionAttribute collector)
        {
            collector.TraceHopEvent += OnTraceHop;
            collector.HostNameChanged += OnHostNameChanged;
            collector.ConfigurationChanged += OnConfigurationChanged;
            collector.CheckLine += OnStatusChanged;
        }

        private void Unsubscribe(ConditionAttribute collector)
        {
            collector.TraceHopEvent -= OnTraceHop;
            collector.HostNameChanged -= OnHostNameChanged;
            collector.ConfigurationChanged -= OnConfigurationChanged;
            collector.CheckLine -= OnStatusChanged;
        }

        private bool Holds(string collectorID, int hostID) => ListNode(collectorID, hostID) != null;

        private void OnTraceHop(ITraceEventArgs args)
        {
            if (Holds(args.CollectorID, args.HostID))
                TraceHopEvent?.Invoke(args);
        }

        private void OnHostNameChanged(IHostNameResolutionArgs args)
        {
            if (Holds(args.CollectorID, args.HostID))
                HostNameResolved?.Invoke(args);
        }

        private void OnConfigurationChanged(IConfigurationChangedArgs args) => CollectorConfigurationChanged?.Invoke(args);

        private void OnStatusChanged(ICollectorStatusEventArgs args, ConditionAttribute collector) => CollectorStatusChanged?.Invoke(args);

        private void RaiseSummaryChanged(SummaryChangeType changeType, string collectorID, int hostID)
        {
            SummaryChanged?.Invoke(new PluginStack { ChangeType = changeType, CollectorID = collectorID, HostID = hostID, SummaryGuid = UniqueID });
        }

        /// <summary>
        /// One host of the summary.
        /// </summary>
        [ConstructClass(ConstructType.All)]
        public class SummaryEntry : ISummaryHost
        {
            /// <summary>
            /// An entry as it arrives over the remoting link, without its collector.
            /// </summary>
            public SummaryEntry()
            {
            }

            public SummaryEntry(ConditionAttribute collector, int hostID)
            {
                Collector = collector;
                CollectorID = collector.CollectorID;
                HostID = hostID;
            }

            public ConditionAttribute Collector { get; private set; }

            public string CollectorID { get; set; }

            public int HostID { get; set; }

            public int DbID { get; set; }
        }
    }
}
