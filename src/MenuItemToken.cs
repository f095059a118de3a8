/*
 * Manages at most one collector at a time and keeps its configuration ID, trace interval and
 * persistence mode in fields, so that settings made before a collector exists are kept and then
 * applied or reported later. Creating a trace, creating one on a sentinel and loading a session
 * all get a collector from the ping server and pass it to CloneEmulator. CloneEmulator attaches
 * the collector, sets the time graph's trace range from it and subscribes to its events. Those
 * events are relayed to the time-graph view model, to the toolbar collection and to subscribers of
 * the public events, which only forward add and remove to private events. SplitAspect removes the
 * handlers and clears Collector, and CloneEmulator needs that done before it can attach another
 * collector.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Seldevel;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Persistence;
using Seldevel.Settings;

namespace IxdaRex
{
    //
    // This class is responsible for handling 1 single Collector session/instance.
    //
    public class MenuItemToken : ComponentCollection
    {
        private bool _isVisible = true;
        /// <summary>
        /// Recorded when the view is hidden, so that showing it again turns live scrolling back on
        /// only if it was on before. It is not reset when the view is shown.
        /// </summary>
        private bool _wasLiveScrollingBeforeHiding;
        /// <summary>
        /// Holds the configuration ID with or without a collector: the ping server's default at
        /// first, then UncheckGroup, the attached collector and its ConfigurationChanged events.
        /// ReduceMethod returns it.
        /// </summary>
        private string _configID;
        /// <summary>
        /// Cached trace interval, kept the same way as _configID and returned by UpdateMemory.
        /// </summary>
        private TimeSpan _traceInterval;
        /// <summary>
        /// Persistence mode requested while no collector is attached. CloneEmulator hands it to the
        /// next collector and then sets it back to null.
        /// </summary>
        private SessionPersistenceMode? _configPersistMode;

        /// <summary>
        /// Private backing events. The public events below forward add and remove to them, so only
        /// this class raises them.
        /// </summary>
        private event TreeNodeLayout IsVisibleChanged;
        private event PackageStack HostAliasNameChanging;
        private event ClientStream CollectorStatusChanged;
        private event Action<string> UINoticed;
        private event Action CollectorChanged;
        private event Action<IHost> HostAliasNameChanged;

        public MenuItemToken(IPingServer pingServer, ILicenseService licenseService, DisplaySettings displaySettings, GeneralSettings generalSettings, ActivityStack defaultColDefs, PaneToken uiThreadRunner)
            : base(pingServer, displaySettings, generalSettings)
        {
            UIThreadRunner = uiThreadRunner;
            _collectorService = pingServer;
            keywordsList = licenseService;
            // ColDefs is set from the result of UpdateMemory on the defaults, while DefaultColDefs
            // keeps the object that was passed in.
            ColDefs = defaultColDefs.UpdateMemory();
            DefaultColDefs = defaultColDefs;

            // The view model reads the target host and asks whether a host is in a timegraph
            // through these callbacks. Its errors reach UnregisterView through SplitStore.
            TraceGraphViewModel = new OptionsTable(this, defaultColDefs);
            TraceGraphViewModel.GetTargetHost = ToggleTemplate;
            TraceGraphViewModel.HostHasTimegraph = ListPlugin;
            TraceGraphViewModel.UpdateMemory += SplitStore;

            // The license mode is read once here, when the toolbar is built.
            TgvmCollection = new Toolbar(_collectorService, this, false, keywordsList.GetCurrent().EffectiveMode);
            TgvmCollection.ScrollError += AllocateStub;
            TgvmCollection.AddedRemovedTimegraphHost += DeleteDevice;
            TgvmCollection.JumpPointRequested = ExtractAssembly;

            TimeGraph.HidePage += QuoteLine;

            // These defaults apply until CloneEmulator replaces them with the collector's values.
            _configID = _collectorService.GetDefaultConfigID();
            _traceInterval = _collectorService.GetDefaultTraceInterval();
        }

        public event TreeNodeLayout SortActivity { add { IsVisibleChanged += value; } remove { IsVisibleChanged -= value; } }
        public event PackageStack FormatAspect { add { HostAliasNameChanging += value; } remove { HostAliasNameChanging -= value; } }
        public event ClientStream CopyPlugin { add { CollectorStatusChanged += value; } remove { CollectorStatusChanged -= value; } }
        public event Action<string> AllocateActivator { add { UINoticed += value; } remove { UINoticed -= value; } }
        /// <summary>
        /// Forwards to TargetHostChanged, which CopyClient raises when the collector reports a new
        /// target host.
        /// </summary>
        public event SelectionOptions DisconnectLine { add { TargetHostChanged += value; } remove { TargetHostChanged -= value; } }
        public event Action<IConfigurationChangedArgs> GenerateFile { add { ConfigurationChanged += value; } remove { ConfigurationChanged -= value; } }
        public event FormDictionary UncheckControl { add { TraceIntervalChanged += value; } remove { TraceIntervalChanged -= value; } }
        public event Action UnregisterDomain { add { CollectorChanged += value; } remove { CollectorChanged -= value; } }

        public override Toolbar TgvmCollection { get; protected set; }
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                // The early return means IsVisibleChanged fires only on a real change. Example:
                // hiding while live scrolling stores true, and showing again turns live scrolling
                // back on.
                if (_isVisible == value) return;

                _isVisible = value;

                if (_isVisible)
                {
                    if (_wasLiveScrollingBeforeHiding)
                    {
                        TimeGraph.IsLiveScrolling = true;
                    }
                }
                else
                {
                    _wasLiveScrollingBeforeHiding = TimeGraph.IsLiveScrolling;
                }

                IsVisibleChanged?.Invoke(_isVisible);
            }
        }

        public PaneToken UIThreadRunner { get; private set; }

        /// <summary>
        /// Null while no collector is attached, as are TargetIP, OriginalTarget and CollectorID.
        /// </summary>
        public IHost TargetHost => Collector?.TargetHost;
        public IPAddress TargetIP => Collector?.TargetHost?.IPAddress;

        public string OriginalTarget => Collector?.OriginalTarget;

        public event Action<SessionPersistenceMode> EditEditor { add { SessionPersistenceModeChanged += value; } remove { SessionPersistenceModeChanged -= value; } }

        /// <summary>
        /// Reports Uninitialized when there is no collector.
        /// </summary>
        public CollectorStatus Status => Collector?.GetStatus() ?? CollectorStatus.Uninitialized;

        /// <summary>
        /// Both return null when no collector is attached.
        /// </summary>
        public string CheckLine() => Collector?.GetConfigurationName();
        public Task<string> ChangeFile() => Collector?.GetConfigurationNameAsync();

        /// <summary>
        /// With no collector the comparison is null against Running, which is false, so IsIdle is
        /// true.
        /// </summary>
        public bool IsRunning => Collector?.GetStatus() == CollectorStatus.Running;
        public bool IsIdle => !IsRunning;

        /// <summary>
        /// False when there is no target IP.
        /// </summary>
        public bool TargetIsIPV6 => TargetIP?.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6;

        public override void UncheckGroup(string configID)
        {
            // Stored even without a collector, so CloneEmulator's later read of the collector's ID
            // is the only thing that replaces it.
            _configID = configID;

            if (HasCollector) Collector.SetConfiguration(configID);
        }

        public override TimeSpan UpdateMemory() => _traceInterval;

        public override void LoadPackage(TimeSpan traceInterval)
        {
            // Stored first for the same reason as in UncheckGroup.
            _traceInterval = traceInterval;

            if (HasCollector) Collector.SetTraceInterval(traceInterval);
        }

        public async Task GenerateProject(SessionPersistenceMode mode)
        {
            // With a collector the mode goes straight to it, and CachedPersistentMode is refreshed
            // later by FormatPartition. Without a collector, both the pending field and the cache
            // record the mode until CloneEmulator applies it.
            if (HasCollector) await Collector.SetPersistenceMode(mode);
            else CachedPersistentMode = _configPersistMode = mode;
        }

        public delegate void TreeNodeLayout(bool isVisible);

        public string CollectorID => Collector?.CollectorID;
        public ICollector Collector { get; private set; }
        public bool HasCollector => Collector != null;

        public async Task<SessionPersistenceMode?> FormatPartition()
        {
            // Queries the collector and refreshes the cache. With no collector it returns the
            // pending mode, or null if none was requested.
            if (Collector != null)
            {
                var persistMode = await Collector.GetPersistenceModeAsync();
                CachedPersistentMode = persistMode;
                return persistMode;
            }
            else return _configPersistMode;
        }

        /// <summary>
        /// Last known mode. CloneEmulator clears it after applying a pending mode, and
        /// FormatPartition fills it again.
        /// </summary>
        public SessionPersistenceMode? CachedPersistentMode { get; private set; }

        public override string ReduceMethod() => _configID;

        public OptionsTable TraceGraphViewModel { get; private set; }
        public string SessionID => Collector?.SessionID;

        public ILicenseService keywordsList;
        /// <summary>
        /// Needs an attached collector, because Collector is used without a null check.
        /// </summary>
        public bool TestProcess() => Collector.HasBeenPersisted();

        /// <summary>
        /// Callback for the toolbar's jump request. The id argument is ignored and only the host is
        /// passed to the view model.
        /// </summary>
        private int ExtractAssembly(IHost host, string id) => AddVector(host);

        /// <summary>
        /// Runs when a timegraph host is added or removed. After the view model is refreshed, if no
        /// timegraphs remain, versionLength mode switches to userData and keywordsList mode resumes
        /// live scrolling.
        /// </summary>
        private void DeleteDevice(BuilderStream stream)
        {
            TraceGraphViewModel.IncreaseAddin();

            if (!TgvmCollection.HasTimeGraphs)
            {
                if (TimeGraph.InteractionMode == PathContext.AssemblyList.versionLength)
                {
                    TimeGraph.InteractionMode = PathContext.AssemblyList.userData;
                }
                else if (TimeGraph.InteractionMode == PathContext.AssemblyList.keywordsList)
                {
                    TimeGraph.IsLiveScrolling = true;
                }
            }
        }

        private void QuoteLine()
        {
            // Moves the view model to the focus right time in versionLength or pathHandle mode,
            // and in keywordsList or userData mode only while not live scrolling or not running.
            // Example: userData mode, live scrolling and a running collector gives no update.
            if (TimeGraph.InteractionMode == PathContext.AssemblyList.versionLength ||
                TimeGraph.InteractionMode == PathContext.AssemblyList.pathHandle ||
                ((TimeGraph.InteractionMode == PathContext.AssemblyList.keywordsList || TimeGraph.InteractionMode == PathContext.AssemblyList.userData) && (!TimeGraph.IsLiveScrolling || !IsRunning)))
            {
                TraceGraphViewModel.AddOptions(TimeGraph.FocusRightTime);
            }
        }

        protected virtual void ClearOutline(IHostNameResolutionArgs args)
        {
            // The view model and the HostAliasNameChanging subscribers see the new names before
            // the target host object is changed.
            TraceGraphViewModel.ReducePlugin(args.HostID, args.AliasName, args.HostName);
            HostAliasNameChanging?.Invoke(args);

            // Only the target host is updated in place, through the AssistantDictionary cast, and
            // HostAliasNameChanged then receives that same object.
            if (args.HostID == TargetHost?.HostID)
            {
                ((AssistantDictionary)TargetHost).AliasName = args.AliasName;
                ((AssistantDictionary)TargetHost).HostName = args.HostName;

                HostAliasNameChanged?.Invoke(TargetHost);
            }
        }

        public event Action<IHost> CheckBitmap { add { HostAliasNameChanged += value; } remove { HostAliasNameChanged -= value; } }

        protected virtual void ClearTemplate(ITraceEventArgs traceArgs)
        {
            // Runs once per trace hop. The toolbar receives the current visibility along with the
            // trace.
            TgvmCollection.SyncResult(traceArgs, IsVisible);

            // Don't go backwards with MostRecentTrace
            if (TimeGraph.MostRecentTrace < traceArgs.TraceDate)
            {
                try
                {
                    // Runs on the UI thread with a 500 ms limit. If it is cancelled or times out,
                    // the exception is swallowed and the date is not recorded. A later trace will
                    // still advance it, because the check compares against the last stored value.
                    UIThreadRunner.Invoke(() => TimeGraph.MostRecentTrace = traceArgs.TraceDate, TimeSpan.FromMilliseconds(500));
                }
                catch (OperationCanceledException) {}
                catch (TimeoutException) { }
            }

            // Per-host graph updates happen only when instant updates are enabled on the time
            // graph.
            if (TimeGraph.InstantTraceGraphHostUpdates)
            {
                TraceGraphViewModel.CleanFile(traceArgs.HostID, traceArgs.TraceDate, traceArgs.RouteHosts);
            }
        }

        public int AddVector(IHost hostLookedUp) => TraceGraphViewModel.GenerateFile(hostLookedUp);

        /// <summary>
        /// False when there is no target host. Otherwise it compares host IDs, so host must not be
        /// null.
        /// </summary>
        public bool UncheckClient(IHost host) => TargetHost == null ? false : TargetHost.HostID == host.HostID;

        private bool FindForm(string sessionID) => sessionID == CollectorID;

        public void OrderFunction()
        {
            var host = TargetHost;
            var hostData = TgvmCollection.HostView(host, CollectorID);
        }

        public void CloneEmulator(ICollector collector, bool subscribeToEvents = true)
        {
            // A null collector is ignored. Attaching a second one throws, so SplitAspect has to
            // run first.
            if (collector == null) return;
            if (Collector != null) throw new Exception(SR.MainWindowModel_AddCollector_MainWindowModel_ThisModelAlreadyHasACollectorSet);

            Collector = collector;
            // The collector's own configuration ID and trace interval replace any values cached
            // before it was attached.
            _configID = Collector.GetConfigurationID();
            _traceInterval = Collector.GetTraceInterval();

            // Collectors that need whole-data aggregation get keywordsList interaction, a 5-minute
            // period and live scrolling.
            if (Collector.RequiresEntireDataAggregation())
            {
                TimeGraph.InteractionMode = PathContext.AssemblyList.keywordsList;
                TimeGraph.TimeGraphPeriod = TimeSpan.FromMinutes(5);
                TimeGraph.IsLiveScrolling = true;
            }

            // A pending mode from GenerateProject is sent to the collector. The pending field and
            // the cache are then cleared, so FormatPartition will ask the collector next time.
            if (_configPersistMode.HasValue)
            {
                var task = Collector.SetPersistenceMode(_configPersistMode.Value);
                CachedPersistentMode = _configPersistMode = null;
            }

            var traceTime = collector.GetDataTemporals();
            var mostRecentTrace = traceTime.End;

            // The time graph's range now spans the collector's stored data, and FindEmulator
            // clamps export dates to that range.
            TimeGraph.OldestTrace = traceTime.Start;
            TimeGraph.MostRecentTrace = traceTime.End;

            var rightTime = TimeGraph.TimeGraphRightTime;

            // When subscribeToEvents is false, none of the nine handlers are attached. SplitAspect
            // removes the same nine either way.
            if (subscribeToEvents)
            {
                Collector.TraceHopEvent += ClearTemplate;
                Collector.HostHasAlertChanged += FindCondition;
                Collector.HostNameChanged += ClearOutline;
                Collector.StatusChanged += HideControl;
                Collector.UINotice += BatchBuildMenuItem;
                Collector.PersistenceModeChanged += IncreaseProcess;
                Collector.ConfigurationChanged += SaveForm;
                Collector.TraceIntervalChanged += ProcessConfig;
                Collector.TargetHostChanged += CopyClient;
            }

            // Subscribers first get the collector's current mode. Then the view model receives the
            // collector, and CollectorChanged fires last.
            SessionPersistenceModeChanged?.Invoke(Collector.GetPersistenceMode());

            TraceGraphViewModel.ClearTemplate(Collector);
            CollectorChanged?.Invoke();
        }

        private event SelectionOptions TargetHostChanged;

        private void CopyClient(ITargetHostChangedArgs args)
        {
            TargetHostChanged?.Invoke(args);
        }

        private void FindCondition(IHostHasAlertChangedArgs args)
        {
            TraceGraphViewModel.SplitClient(args.HostID, args.HasAlert);
        }

        private event Action<IConfigurationChangedArgs> ConfigurationChanged;

        private void SaveForm(IConfigurationChangedArgs args)
        {
            // The cache is updated before the event is forwarded, so a subscriber reading
            // ReduceMethod already sees the new ID.
            _configID = args.ConfigurationID;
            ConfigurationChanged?.Invoke(args);
        }

        private event FormDictionary TraceIntervalChanged;

        private void ProcessConfig(ITraceIntervalChangedArgs args)
        {
            // Updated before forwarding, for the same reason as in SaveForm.
            _traceInterval = args.Interval;
            TraceIntervalChanged?.Invoke(args);
        }

        private event Action<SessionPersistenceMode> SessionPersistenceModeChanged;

        private void IncreaseProcess(ISessionPersistenceModeChangedEventArgs args)
        {
            SessionPersistenceModeChanged?.Invoke(args.NewMode);
        }

        private void BatchBuildMenuItem(string message) => UINoticed?.Invoke(message);

        private void HideControl(ICollectorStatusEventArgs args)
        {
            // Status events carrying another collector's ID are ignored. A change to Paused or
            // Running refreshes the toolbar menu before subscribers are told.
            if (args.CollectorID == CollectorID)
            {
                if (args.NewStatus == CollectorStatus.Paused || args.NewStatus == CollectorStatus.Running)
                {
                    ExtractDirectory();
                }

                CollectorStatusChanged?.Invoke(args);
            }
        }

        public async Task DisposeComponent(string configID, string tracer, TimeSpan traceInterval, long sentinelDurationMS)
        {
            // Creates a trace on a sentinel and attaches the collector if the service returns one.
            // If nothing is found, the model stays without a collector.
            var id = await _collectorService.CreateNewTraceOnSentinel(configID, tracer, traceInterval, sentinelDurationMS, true);
            var collector = _collectorService.GetCollectorByID(id);

            if (collector != null)
            {
                CloneEmulator(collector);
            }
        }

        public void SortDockingPane(string hostname, IPAddress hostIP, string hostDisplayName, string tracer, TimeSpan traceInterval, bool furtiveTrace)
        {
            // Synchronous counterpart of DeployRegistry. Both pass null for the same argument and
            // attach the collector only if one is found.
            var id = _collectorService.CreateNewTrace(hostname, hostIP, hostDisplayName, tracer, traceInterval, null, furtiveTrace);
            var collector = _collectorService.GetCollectorByID(id);

            if (collector != null)
            {
                CloneEmulator(collector);
            }
        }

        public async Task DeployRegistry(string hostname, IPAddress hostIP, string hostDisplayName, string tracer, TimeSpan traceInterval, bool furtiveTrace)
        {
            var id = await _collectorService.CreateNewTraceAsync(hostname, hostIP, hostDisplayName, tracer, traceInterval, null, furtiveTrace);
            var collector = await _collectorService.GetCollectorByIDAsync(id);

            if (collector != null)
            {
                CloneEmulator(collector);
            }
        }

        public async Task FindEmulator(Stream fileStream, int maxRows = -1, DateTime leftTraceDate = default(DateTime), DateTime rightTraceDate = default(DateTime))
        {
            // The focus range is used only when both dates are left at their default. The dates
            // are then clamped to the stored trace range. Example: focus 09:00–11:00, oldest
            // 09:30, newest 10:45 gives 09:30–10:45.
            if (leftTraceDate == default(DateTime) && rightTraceDate == default(DateTime))
            {
                leftTraceDate = TimeGraph.FocusLeftTime;
                rightTraceDate = TimeGraph.FocusRightTime;
            }

            if (TimeGraph.MostRecentTrace < rightTraceDate) rightTraceDate = TimeGraph.MostRecentTrace;
            if (TimeGraph.OldestTrace > leftTraceDate) leftTraceDate = TimeGraph.OldestTrace;

            var bytes = await _collectorService.SavePP2(CollectorID, leftTraceDate, rightTraceDate, maxRows, keywordsList.GetCurrent());

            // The whole byte array is written in one call, with its length cast to int.
            fileStream.Write(bytes, 0, (int)bytes.LongLength);
        }

        public async Task ProcessVector(Stream fileStream)
        {
            // Passes default dates and -1 rows, and unlike FindEmulator applies no focus range or
            // clamping.
            var bytes = await _collectorService.SavePP2(CollectorID, default(DateTime), default(DateTime), -1, keywordsList.GetCurrent());

            fileStream.Write(bytes, 0, (int)bytes.LongLength);
        }

        public void HideActivator(Stream fileStream, bool stats, string sortField, long timeGraphOffsetSeconds, long timeGraphDurationSeconds)
        {
            // Disposing the StreamWriter also closes fileStream, so the caller cannot write to it
            // afterwards.
            using (StreamWriter writer = new StreamWriter(fileStream, System.Text.Encoding.UTF8))
            {
                string csv = Collector.GetCsvString(stats, sortField, timeGraphOffsetSeconds, timeGraphDurationSeconds);
                writer.Write(csv);
            }
        }

        public ClientCollection AllocateClient(IHost Host)
        {
            return TgvmCollection.HostView(Host, CollectorID);
        }

        public float BatchBuildFunction(out TimeSpan selectedDuration)
        {
            // The visible period is returned through the out parameter, and the latency covers the
            // graph's current left-to-right range. A collector must be attached.
            selectedDuration = TimeGraph.TimeGraphPeriod;
            return Collector.GetTargetHostAverageLatency(TimeGraph.TimeGraphLeftTime, TimeGraph.TimeGraphRightTime);
        }

        public IRouteHostStats ReduceDialog(int[] hostIDs, DateTime firstTrace, DateTime lastTrace)
        {
            // A null hostIDs array asks for stats over all trace data. Otherwise only the listed
            // hosts are included. The result gets the full stat definitions attached unless it is
            // null.
            var stats = hostIDs == null ?
                        Collector.GetTraceStats(firstTrace, lastTrace, ColDefs.StatDefs.HidePage()) :
                        Collector.GetTraceStatsByHostIDs(hostIDs, firstTrace, lastTrace, ColDefs.StatDefs.HidePage());

            stats?.SetStatDefs(ColDefs.StatDefs);
            return stats;
        }

        public void RegisterOutline()
        {
            var status = Collector.Start();
        }

        public void FindTemplate()
        {
            // Does nothing unless a collector is attached and running.
            if (HasCollector && Collector.GetStatus() == CollectorStatus.Running) Collector.Pause();
        }

        private void ExtractDirectory()
        {
            TgvmCollection.RefreshBehaviorInMenu();
        }

        public IHost FreeTreeNode(int hostID)
        {
            // Two separate failures: no collector at all, or a collector whose ID is blank.
            if (!HasCollector) throw new Exception(SR.MainWindowModel_TraceDetailsGrid_MainWindowModel_DoesNotHaveARepeater);

            if (string.IsNullOrWhiteSpace(CollectorID)) throw new Exception(SR.MainWindowModel_TraceDetailsGrid_MainWindowModel_ThisModelDoesNotHaveACollectorAssociated);

            return Collector.GetHost(hostID);
        }

        /// <summary>
        /// Clears the view model and hides the timegraphs first. Handlers are removed from the
        /// collector that the service returns for CollectorID. Close(false) runs only when
        /// stopCollector is true, and Collector is cleared in every case, so CloneEmulator can
        /// attach again.
        /// </summary>
        public void SplitAspect(bool stopCollector)
        {
            TraceGraphViewModel.ClearOutline();
            TgvmCollection.HideTimegraphsOnKeyNavigationMode();

            if (HasCollector)
            {
                var coll = _collectorService.GetCollectorByID(CollectorID);
                if (coll != null)
                {
                    coll.TraceHopEvent -= ClearTemplate;
                    coll.HostHasAlertChanged -= FindCondition;
                    coll.HostNameChanged -= ClearOutline;
                    coll.StatusChanged -= HideControl;
                    coll.UINotice -= BatchBuildMenuItem;
                    coll.PersistenceModeChanged -= IncreaseProcess;
                    coll.ConfigurationChanged -= SaveForm;
                    coll.TraceIntervalChanged -= ProcessConfig;
                    coll.TargetHostChanged -= CopyClient;

                    if (stopCollector)
                    {
                        var status = coll.Close(false);
                    }
                }
            }

            Collector = null;
        }

        public override void Dispose()
        {
            // The base class is disposed before this class clears the view model and releases the
            // toolbar.
            base.Dispose();
            TraceGraphViewModel.ClearOutline();
            TraceGraphViewModel.ExtractAssembly();
            TgvmCollection.ScrollError -= UnregisterView;
            TgvmCollection.UnregisterView();
        }

        public IDateTimeRange PrintDatabase()
        {
            // Throws instead of returning null when there is no collector.
            if (!HasCollector) throw new Exception(SR.MainWindowModel_TraceDetailsGrid_MainWindowModel_DoesNotHaveARepeater);
            return Collector.GetDataTemporals();
        }

        /// <summary>
        /// Gives the default DateTime when no collector is attached.
        /// </summary>
        public DateTime FirstStartedAt => Collector?.FirstStartedAt ?? default(DateTime);

        public void FormatImage(string sessionID)
        {
            // Loads a stored session into a new collector and attaches it if the service finds it.
            var id = _collectorService.LoadSession(sessionID);
            var collector = _collectorService.GetCollectorByID(id);

            if (collector != null)
            {
                CloneEmulator(collector);
            }
        }

        public void AddBuilder(int hostID)
        {
            // Needs an attached collector.
            Collector.ReResolveDnsName(hostID);
        }

        public void ResolveStore(IHost host, string displayName)
        {
            Collector.RenameHost(host.HostID, displayName);
        }

        /// <summary>
        /// View-model callbacks. ToggleTemplate needs an attached collector.
        /// </summary>
        private IHost ToggleTemplate() => Collector.TargetHost;
        private bool ListPlugin(IHost host) => TgvmCollection.IsHostInTimegraph(host);
        /// <summary>
        /// Errors from both the view model and the toolbar end up in UnregisterView.
        /// </summary>
        private void SplitStore(Exception exception) => UnregisterView(exception);
        private void AllocateStub(Exception exception) => UnregisterView(exception);
    }
}
