using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Remoting;
using Seldevel.Controller;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// Client-side proxy of a summary. It arrives in place of the server's summary
    /// (PartitionConverter names it as its surrogate) with the summary's identity and its
    /// service's ContractID; each member forwards its name and arguments to that service.
    /// </summary>
    [ConstructClass(ConstructType.All)]
    public class SummaryProxy : Remotable, ISummary
    {
        private string name;

        public SummaryProxy()
        {
        }

        public static implicit operator SummaryProxy(PartitionConverter summary)
        {
            return new SummaryProxy
            {
                ContractID = summary.ContractID,
                UniqueID = summary.UniqueID,
                name = summary.Name,
                IsAllTargets = summary.IsAllTargets,
                ConfigurationID = summary.ConfigurationID
            };
        }

        /// <summary>
        /// A proxy never turns back into the summary it stands for.
        /// </summary>
        public static implicit operator PartitionConverter(SummaryProxy proxy)
        {
            return null;
        }

        public string UniqueID { get; set; }

        public bool IsAllTargets { get; set; }

        public string ConfigurationID { get; set; }

        /// <summary>
        /// Renaming a summary the client holds renames it on the server.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                if (Transport != null)
                    IncreaseActivity(GetMemberName("set_Name"), value);
            }
        }

        public IEnumerable<ISummaryHost> Hosts
        {
            get { return IncreaseActivity<ISummaryHost[]>(GetMemberName("get_Hosts")) ?? new ISummaryHost[0]; }
        }

        public bool AnyRequireEntireDataAggregation()
        {
            return IncreaseActivity<bool>(GetMemberName(nameof(AnyRequireEntireDataAggregation)));
        }

        public Task SetConfigIDAsync(string configID)
        {
            ConfigurationID = configID;
            return HidePage(GetMemberName(nameof(SetConfigIDAsync)), configID);
        }

        public void AddHost(string collectorID, int hostID)
        {
            IncreaseActivity(GetMemberName(nameof(AddHost)), collectorID, hostID);
        }

        public void RemoveHost(string collectorID, int hostID)
        {
            IncreaseActivity(GetMemberName(nameof(RemoveHost)), collectorID, hostID);
        }

        public void RemoveAllHostsFromSession(string collectorID)
        {
            IncreaseActivity(GetMemberName(nameof(RemoveAllHostsFromSession)), collectorID);
        }

        public event ControlSite TraceHopEvent
        {
            add { SubscribeEvent(value, nameof(TraceHopEvent)); }
            remove { UnsubscribeEvent(value, nameof(TraceHopEvent)); }
        }

        public event PackageStack HostNameResolved
        {
            add { SubscribeEvent(value, nameof(HostNameResolved)); }
            remove { UnsubscribeEvent(value, nameof(HostNameResolved)); }
        }

        public event SelectionOptions TargetHostChanged
        {
            add { SubscribeEvent(value, nameof(TargetHostChanged)); }
            remove { UnsubscribeEvent(value, nameof(TargetHostChanged)); }
        }

        public event ResourceSet SummaryChanged
        {
            add { SubscribeEvent(value, nameof(SummaryChanged)); }
            remove { UnsubscribeEvent(value, nameof(SummaryChanged)); }
        }

        public event Action<string, string> SummaryRenamed
        {
            add { SubscribeEvent(value, nameof(SummaryRenamed)); }
            remove { UnsubscribeEvent(value, nameof(SummaryRenamed)); }
        }

        public event PartitionSet CollectorConfigurationChanged
        {
            add { SubscribeEvent(value, nameof(CollectorConfigurationChanged)); }
            remove { UnsubscribeEvent(value, nameof(CollectorConfigurationChanged)); }
        }

        public event ClientStream CollectorStatusChanged
        {
            add { SubscribeEvent(value, nameof(CollectorStatusChanged)); }
            remove { UnsubscribeEvent(value, nameof(CollectorStatusChanged)); }
        }
    }
}
