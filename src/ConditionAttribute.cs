using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Remoting;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Settings;

namespace IxdaRex
{
    /// <summary>
    /// The collector of one traced target: it holds the target's hosts and samples, runs its
    /// ToolboxFactory through the scheduler, and reports hops, traces and status changes.
    /// </summary>
    [HasSurrogateType(typeof(CollectorProxy))]
    public partial class ConditionAttribute : RemotableService, ICollector, IRemoteCollector, IDisposable
    {
        private readonly QueueEventArgs _pingServer;
        private readonly DiskDictionary _traceMgr;
        private readonly List<PartitionEventArgs> _recentRoutes = new List<PartitionEventArgs>();
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private readonly TaskCompletionSource<bool> _firstTrace = new TaskCompletionSource<bool>();
        private ToolboxFactory _factory;
        private CollectorSettings _settings = new CollectorSettings();
        private string _configurationID;
        private TimeSpan _traceInterval;
        private bool _registered;
        private bool _started;
        private bool _persisted;

        public ConditionAttribute(QueueEventArgs pingServer, DiskDictionary traceMgr, IServerTransport transport, CollectorMode collectorMode, string sessionID, long hubSessionID)
            : base(transport, null, false)
        {
            _pingServer = pingServer;
            _traceMgr = traceMgr;
            bda = collectorMode;
            CollectorID = Guid.NewGuid().ToString();
            SessionID = string.IsNullOrEmpty(sessionID) ? CollectorID : sessionID;
            HubSessionID = hubSessionID;
            Entities = new TreeNodeStream();
            Hosts = new Hosts();
            Hosts.HostNameChanged += OnHostNameChanged;
            Status = CollectorStatus.Uninitialized;
            SortActivity = new ProcessStack(null, null, 0, ex => TestProcess?.Invoke(ex));
            SortActivity.SessionID = SessionID;
            SortActivity.CollectorMode = collectorMode;
        }

        /// <summary>
        /// Status changes, with the collector that changed.
        /// </summary>
        public event Action<ICollectorStatusEventArgs, ConditionAttribute> CheckLine;

        /// <summary>
        /// Each hop's result.
        /// </summary>
        public event ControlSite TraceHopEvent;

        /// <summary>
        /// A new trace started.
        /// </summary>
        public event CommandFactory FormatPartition;

        /// <summary>
        /// The last hop of a complete trace.
        /// </summary>
        public event ControlSite EditEditor;

        /// <summary>
        /// Exceptions caught while tracing.
        /// </summary>
        public event Action<Exception> TestProcess;

        /// <summary>
        /// Exceptions raised by the packet generators for this collector.
        /// </summary>
        public event Action<Exception> CheckBitmap;

        public event PartitionSet ConfigurationChanged;

        /// <summary>
        /// A host's name or alias changed.
        /// </summary>
        public event PackageStack HostNameChanged;

        public event FormDictionary TraceIntervalChanged;

        /// <summary>
        /// A trace stored a route not known before.
        /// </summary>
        public event AspectType RouteChanged;

        public string CollectorID { get; private set; }

        public string SessionID { get; private set; }

        public long HubSessionID { get; set; }

        public CollectorMode bda { get; private set; }

        public string SentinelID { get; set; }

        public long HubSentinelID { get; set; }

        public string MagnetoID { get; set; }

        /// <summary>
        /// The session: a stored one once FormatAspect hands it over, else an unstored one.
        /// </summary>
        public EmulatorLoader SortActivity { get; private set; }

        public ResourceSerializer AggregateRequests { get; set; }

        public TreeNodeStream Entities { get; private set; }

        public Hosts Hosts { get; private set; }

        public CollectorStatus Status { get; private set; }

        /// <summary>
        /// Set while the whole stored data has to be aggregated again.
        /// </summary>
        public bool EntireDataAggregationRequired { get; set; }

        public bool RequiresEntireDataAggregation() => EntireDataAggregationRequired;

        public IHost GetHost(int hostID) => Hosts.GetHostByHostID(hostID);

        public IHost GetTargetHost() => Hosts.TargetHost;

        /// <summary>
        /// The target host.
        /// </summary>
        public AssistantDictionary UnregisterDomain => Hosts.TargetHost;

        public TimeSpan TraceInterval
        {
            get { return _traceInterval; }
            set
            {
                if (_traceInterval == value) return;
                _traceInterval = value;
                TraceIntervalChanged?.Invoke(new TraceIntervalChangedArgs { CollectorID = CollectorID, Interval = value });
            }
        }

        public void SetTraceInterval(TimeSpan interval)
        {
            TraceInterval = interval;
        }

        public string ConfigurationID => _configurationID;

        public string GetConfigurationID() => _configurationID;

        public TimeSpan GetTraceInterval() => TraceInterval;

        /// <summary>
        /// Takes the engine settings of the configuration.
        /// </summary>
        public void SetConfiguration(string configID)
        {
            var configuration = _pingServer.ShowVector(configID);
            _configurationID = configID;
            if (configuration != null && configuration.Engine != null)
                _settings = configuration.Engine;
            ConfigurationChanged?.Invoke(new ConfigurationChangedArgs { CollectorID = CollectorID, ConfigurationID = configID });
        }

        /// <summary>
        /// Sets the target: the given address, or else the host name resolved as the program
        /// prefers (IPv4 first).
        /// </summary>
        public void ReduceDialog(string targetDescription, IPAddress targetIP, string targetHostname)
        {
            if (targetIP == null)
            {
                var addresses = Dns.GetHostAddresses(targetHostname);
                targetIP = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses.First();
            }
            var host = Hosts.GetOrAddHost(targetHostname ?? string.Empty, targetIP, string.Empty);
            Hosts.SetTargetHost(host);
        }

        /// <summary>
        /// Shows the data of a session file instead of its own: the file's hosts (with its
        /// target) and its routes, sample sets and comments, before the trace starts.
        /// </summary>
        public void TakeOver(SolutionInfo data)
        {
            Hosts.HostNameChanged -= OnHostNameChanged;
            Hosts = data.Hosts;
            Hosts.HostNameChanged += OnHostNameChanged;
            Entities = data.Entities;
        }

        /// <summary>
        /// Takes over the stored session, which then keeps each complete trace; null keeps the
        /// unstored one.
        /// </summary>
        public void FormatAspect(EmulatorLoader sessionSnapshot)
        {
            if (sessionSnapshot == null)
                return;
            if (string.IsNullOrEmpty(sessionSnapshot.OriginalTarget))
                sessionSnapshot.OriginalTarget = SortActivity.OriginalTarget;
            SortActivity = sessionSnapshot;
            _persisted = true;
        }

        /// <summary>
        /// Completes once the first trace has started, or when the token is cancelled.
        /// </summary>
        public Task UnregisterHandler(CancellationToken cancellationToken)
        {
            return Task.WhenAny(_firstTrace.Task, Task.Delay(Timeout.Infinite, cancellationToken));
        }

        public CollectorStatus Start()
        {
            if (Status == CollectorStatus.Running || Status == CollectorStatus.Closed)
                return Status;

            if (_factory == null)
            {
                _factory = new ToolboxFactory(Entities, Hosts, _recentRoutes, _traceMgr, CollectorID, () => TraceInterval, () => Status == CollectorStatus.Running ? Status : CollectorStatus.Paused, () => _settings, _cancellation.Token);
                _factory.ReduceMethod += ex => TestProcess?.Invoke(ex);
                _factory._control = OnTraceHop;
                _factory.SendInvoker = OnNextTraceStarted;
                _factory.UncheckGroup += OnTraceComplete;
                _factory.UpdateMemory += OnTraceStored;
            }

            if (!_registered)
            {
                _traceMgr.RebuildMenuItem(CollectorID, new DiskDictionary.DockingPaneSettings
                {
                    PacketResponseCallback = _factory.HidePage,
                    EngineContextExceptionCallback = ex => CheckBitmap?.Invoke(ex)
                });
                _registered = true;
            }

            bool firstTime = !_started;
            _started = true;
            SetStatus(CollectorAction.Started, CollectorStatus.Running, firstTime);
            _traceMgr.LoadPackage(_factory.IncreaseActivity(true));
            return Status;
        }

        /// <summary>
        /// Stops scheduling traces; a trace already sent completes.
        /// </summary>
        public CollectorStatus Pause()
        {
            if (Status != CollectorStatus.Running)
                return Status;
            // The status goes first, so a trace starting now does not schedule the next one.
            SetStatus(CollectorAction.Paused, CollectorStatus.Paused, false);
            _traceMgr.BatchBuildPage(CollectorID);
            return Status;
        }

        public CollectorStatus Close(bool allCollectorsClosing)
        {
            if (Status == CollectorStatus.Closed)
                return Status;
            SetStatus(CollectorAction.Closed, CollectorStatus.Closed, false);
            _traceMgr.BatchBuildPage(CollectorID);
            if (_registered)
                _traceMgr.AddNode(CollectorID);
            _registered = false;
            _cancellation.Cancel();
            return Status;
        }

        /// <summary>
        /// An administrator takes the trace over (disable: it stops as AdminPaused) or hands it back
        /// (it runs again).
        /// </summary>
        public CollectorStatus AdminAppropriation(bool disable)
        {
            if (disable)
            {
                if (Status == CollectorStatus.Running || Status == CollectorStatus.Paused)
                {
                    SetStatus(CollectorAction.Paused, CollectorStatus.AdminPaused, false);
                    _traceMgr.BatchBuildPage(CollectorID);
                }
                return Status;
            }
            return Status == CollectorStatus.AdminPaused ? Start() : Status;
        }

        public CollectorStatus GetStatus() => Status;

        private void SetStatus(CollectorAction action, CollectorStatus status, bool firstTimeStarted)
        {
            Status = status;
            if (firstTimeStarted)
                FirstStartedAt = DateTime.Now;
            StatusChanged?.Invoke(new CollectorStatusEventArgs { CollectorID = CollectorID, Action = action, NewStatus = status, FirstTimeStarted = firstTimeStarted });
            CheckLine?.Invoke(new CollectorStatusEventArgs { CollectorID = CollectorID, Action = action, NewStatus = status, FirstTimeStarted = firstTimeStarted }, this);
        }

        private void OnNextTraceStarted(INextTraceStartedEventArgs args)
        {
            _firstTrace.TrySetResult(true);
            FormatPartition?.Invoke(args);
        }

        private void OnHostNameChanged(IHostNameResolutionArgs args)
        {
            args.CollectorID = CollectorID;
            HostNameChanged?.Invoke(args);
        }

        private void OnTraceComplete(object sender, MenuList trace)
        {
            if (_persisted)
                SortActivity.LoadBitmap(trace, Entities, Hosts);
        }

        private void OnTraceStored(MenuList trace, bool createdNewRoute)
        {
            System.Threading.Tasks.Dataflow.DataflowBlock.Post(bbv, true);
            if (createdNewRoute)
                RouteChanged?.Invoke(new RouteChangeEventArgs { CollectionID = CollectorID, HostIDs = trace.ReduceMethod.Hosts.GetHostIDs() });
        }

        private void OnTraceHop(ITraceEventArgs args)
        {
            TraceHopEvent?.Invoke(args);
            if (args.TraceComplete)
                EditEditor?.Invoke(args);
        }
    }
}
