/*
 * Keeps a collection of per-host items (DeploymentInvoker) for one summary in step with collectors
 * and hosts, and pushes refreshed statistics and sort order out through events. Summary, toolbar
 * and sy events feed handlers that either change items directly or put keys into pendingUpdates
 * and set updateSignal. A long-running worker started by AddOptions wakes on that signal and calls
 * UncheckServer, which pulls stats for the queued items, raises ReducePlugin per changed item and
 * re-sorts. When SearchSelection has been called, ReducePlugin changes are batched into
 * pendingChanges and drained on the caller's render queue, with renderScheduled ensuring at most
 * one drain is scheduled at a time. Dispose cancels the worker and wakes it so the loop can exit.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Settings;

namespace IxdaRex
{
    public partial class DialogToken : ComponentCollection
    {
        #region Declarations

        /// <summary>
        /// Cancelled only by Dispose; the stat worker and UncheckServer poll it between steps
        /// rather than passing it to any call.
        /// </summary>
        private CancellationTokenSource cancellation = new CancellationTokenSource();

        /// <summary>
        /// Work queue for the stat worker, keyed by item UniqueID or by refreshAllKey (with a null
        /// value) to request a full refresh; TryAdd keeps the first entry, so repeated requests for
        /// one key before a drain collapse into one.
        /// </summary>
        private ConcurrentDictionary<string, DeploymentInvoker> pendingUpdates = new ConcurrentDictionary<string, DeploymentInvoker>();
        /// <summary>
        /// A fresh GUID per instance, so the refresh-all marker cannot be taken for an item key.
        /// </summary>
        private string refreshAllKey = Guid.NewGuid().ToString();
        /// <summary>
        /// Auto-reset, so several Set calls made before the worker waits release it only once; the
        /// queued keys carry the actual work.
        /// </summary>
        private AutoResetEvent updateSignal = new AutoResetEvent(false);
        /// <summary>
        /// Pause before each wait on updateSignal; zero or negative turns it off.
        /// </summary>
        private TimeSpan statUpdateDebounceWait = TimeSpan.FromMilliseconds(50);

        public TimeSpan StatUpdateDebounceWait
        {
            get { return statUpdateDebounceWait; }
            set { statUpdateDebounceWait = value; }
        }

        private PcitureStream<DeploymentInvoker> items = new PcitureStream<DeploymentInvoker>();

        /// <summary>
        /// Leaves ColDefs as the result of defaultColDefs.UpdateMemory() and keeps the argument
        /// itself as DefaultColDefs; with loadHosts the host load starts fire-and-forget before
        /// TgvmCollection exists.
        /// </summary>
        public DialogToken(IPingServer pingServer, ISummary summaryModel, DisplaySettings displaySettings, GeneralSettings generalSettings, ActivityStack defaultColDefs, LicenseStatusMode effectiveMode, bool loadHosts = false) : base(pingServer, displaySettings, generalSettings)
        {
            sz = pingServer;
            summary = summaryModel;
            EffectiveMode = effectiveMode;
            this.configurationId = summary.ConfigurationID;
            // Working column definitions come from UpdateMemory on the defaults, which are kept
            // separately below.
            ColDefs = defaultColDefs.UpdateMemory();
            DefaultColDefs = defaultColDefs;
            if (loadHosts)
            {
                BatchBuildDirectory();
            }
            TgvmCollection = new Toolbar(pingServer, this, true, EffectiveMode);
            TgvmCollection.JumpPointRequested = new Toolbar.BookmarkEditor(ExtractAssembly);
            TgvmCollection.ScrollError += new OutlineLayout(UnregisterView);
            TgvmCollection.AddedRemovedTimegraphHost += new Action<BuilderStream>(DeleteDevice);
            // Summary events drive item changes; the handlers below either update items directly
            // or queue stat work.
            summary.TraceHopEvent += new ControlSite(CheckActivator);
            summary.HostNameResolved += new PackageStack(QuoteMenu);
            summary.TargetHostChanged += new SelectionOptions(CleanFile);
            summary.SummaryChanged += new ResourceSet(OrderWindow);
            summary.SummaryRenamed += new Action<string, string>(TestActivity);
            summary.CollectorConfigurationChanged += new PartitionSet(DetachCommand);
            summary.CollectorStatusChanged += new ClientStream(JoinSymbol);
            // These three sy events only queue a refresh-all, each under its own mode condition.
            sy.HidePage += new Action(QuoteLine);
            sy.UpdateMemory += new Action(Order);
            sy.IncreaseActivity += new Action(BatchBuildPane);
        }

        #endregion

        #region ListProj

        /// <summary>
        /// Snapshot of the items from items.ReduceMethod, wrapped read-only so callers cannot
        /// change that list.
        /// </summary>
        public ReadOnlyCollection<DeploymentInvoker> TestDirectory()
        {
            return items.ReduceMethod().AsReadOnly();
        }

        /// <summary>
        /// The count is read inside items.ClearOutline via the delegate; the bool comes straight
        /// from that call.
        /// </summary>
        public bool LoadBitmap(out int count)
        {
            return items.ClearOutline<int>(list => list.Count, out count);
        }

        public bool HasItems
        {
            get
            {
                // True when the lookup with the non-null filter returns an item; the shared
                // ItemFilters instance avoids building a new delegate per read.
                return items.UnregisterView(new Func<DeploymentInvoker, bool>(ItemFilters.Instance.UncheckGroup)) != null;
            }
        }

        public bool HasSentinelRows
        {
            get
            {
                // True when any item has a non-empty sentinel name; a null item counts as having
                // none.
                return items.TestDirectory(item => !string.IsNullOrEmpty(item != null ? item.ul.SentinelName : (string)null));
            }
        }

        public bool SplitClient()
        {
            return summary.AnyRequireEntireDataAggregation();
        }

        #endregion

        #region Overrides

        public override string ReduceMethod()
        {
            return configurationId;
        }

        /// <summary>
        /// Stores the ID before the await, so ReduceMethod returns the new ID even if
        /// SetConfigIDAsync later fails; cancellation is ignored and other errors go to
        /// UnregisterView because an async void method cannot pass them to its caller.
        /// </summary>
        public override async void UncheckGroup(string configID)
        {
            try
            {
                configurationId = configID;

                await summary.SetConfigIDAsync(configID).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                UnregisterView(ex);
            }
        }

        public override TimeSpan UpdateMemory()
        {
            return timeWindow;
        }

        public override void LoadPackage(TimeSpan traceInterval)
        {
            timeWindow = traceInterval;
        }

        #endregion

        #region Event Definitions
        public event StubContext HidePage;
        public event ToolbarConverter ReducePlugin;
        public event SymbolTable IncreaseAddin;
        public event SelectionOptions DisconnectLine;
        public event Action<IConfigurationChangedArgs> GenerateFile;
        #endregion

        #region Properties

        /// <summary>
        /// Setter is protected so only this class and subclasses can swap the toolbar, which the
        /// constructor wires to three handlers.
        /// </summary>
        public override Toolbar TgvmCollection
        {
            get
            {
                return tgvmCollection;
            }
            protected set
            {
                tgvmCollection = value;
            }
        }

        public LicenseStatusMode EffectiveMode { get; private set; }

        public MethodStack CurrentSort { get; private set; }

        public bool CurrentSortAscending { get; private set; }

        public bool IsAllTargets
        {
            get
            {
                return summary.IsAllTargets;
            }
        }

        public string Name
        {
            get
            {
                // Returns an empty string when there is no summary; the setter likewise does
                // nothing then.
                return summary != null ? summary.Name : "";
            }
            set
            {
                if (summary != null)
                {
                    summary.Name = value;
                }
            }
        }

        public string UniqueID
        {
            get
            {
                return summary.UniqueID;
            }
        }

        #endregion

        #region Event Handlers

        private string configurationId;

        /// <summary>
        /// Copies a host's new IP address onto the matching item, queues a HostIPChanged notice
        /// through the render queue when one is set up, then passes the args on via DisconnectLine
        /// whether or not a matching item was found.
        /// </summary>
        private void CleanFile(ITargetHostChangedArgs args)
        {
            DockingPaneToken change = new DockingPaneToken
            {
                Change = SummaryChangeType.HostIPChanged
            };
            DeploymentInvoker target = items.UnregisterView(item => item.CollectorID == args.CollectorID && item.um.HostID == args.HostID);

            if (target != null)
            {
                ((AssistantDictionary)target.um).IPAddress = args.IPAddress;
                change.TargetItem = target;
                // Only runs once SearchSelection has given a scheduler; before that the IP is
                // still stored but no item notice is sent.
                scheduleInRenderQueue?.Invoke(() => onItemChange(change));
            }

            DisconnectLine?.Invoke(args);
        }

        #endregion

        #region Summary Item Actions

        private System.TimeSpan timeWindow;

        public float tu;

        private Toolbar tgvmCollection;

        private ISummary summary;

        private ResourceInvoker scheduleInRenderQueue;

        private EmulatorSettings onItemChange;

        private ConcurrentQueue<DockingPaneToken> pendingChanges;

        private Action onRenderComplete;

        /// <summary>
        /// 0 when no ListSolution is pending on the render queue, 1 while one is; changed only by
        /// Interlocked calls.
        /// </summary>
        private int renderScheduled;

        private bool statUpdaterStarted;

        public delegate void EmulatorSettings(DockingPaneToken summaryItemChange);

        public delegate void ResourceInvoker(Action scheduleActionInRenderQueue);

        public delegate void ToolbarConverter(DockingPaneToken itemChange);

        private sealed partial class ItemFilters
        {
            /// <summary>
            /// Single shared instance so HasItems reuses one method target.
            /// </summary>
            public static readonly ItemFilters Instance = new ItemFilters();

            public bool UncheckGroup(DeploymentInvoker item) => item != null;
        }
        #endregion

        #region Async Methods

        /// <summary>
        /// Starts the single stat worker on a dedicated thread (LongRunning); a second call throws
        /// instead of starting another loop.
        /// </summary>
        public void AddOptions()
        {
            if (statUpdaterStarted)
            {
                throw new Exception("The stat updater has already been started.");
            }
            statUpdaterStarted = true;
            Task.Factory.StartNew(AttachSymbol, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Can be set up once; afterwards every ReducePlugin notice is queued and replayed through
        /// itemChangeHandler on the scheduler, followed by renderCompleteHandler.
        /// </summary>
        public void SearchSelection(ResourceInvoker scheduler, EmulatorSettings itemChangeHandler, Action renderCompleteHandler)
        {
            if (scheduleInRenderQueue != null)
            {
                throw new Exception("The render queue has already been set up.");
            }
            scheduleInRenderQueue = scheduler;
            onItemChange = itemChangeHandler;
            onRenderComplete = renderCompleteHandler;
            pendingChanges = new ConcurrentQueue<DockingPaneToken>();
            ReducePlugin += new ToolbarConverter(OrderIcon);
        }

        /// <summary>
        /// Queues a change and schedules one drain; a null change only requests scheduling, which
        /// ListSolution uses to re-arm itself.
        /// </summary>
        private void OrderIcon(DockingPaneToken change)
        {
            if (change != null)
            {
                pendingChanges.Enqueue(change);
            }
            if (scheduleInRenderQueue != null)
            {
                // Only the caller that flips 0 to 1 schedules ListSolution, so a burst of changes
                // leads to one drain rather than one per change.
                if (Interlocked.CompareExchange(ref renderScheduled, 1, 0) == 0)
                {
                    scheduleInRenderQueue?.Invoke(ListSolution);
                }
            }
        }

        /// <summary>
        /// Fire-and-forget wrapper for the host load; failures go to UnregisterView since nothing
        /// awaits this method.
        /// </summary>
        private async void BatchBuildDirectory()
        {
            try
            {
                await AttachCondition().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                UnregisterView(ex);
            }
        }

        /// <summary>
        /// Returns the item's hop number, or 0 when no item, ul or Hop value exists; ProcessPlugin
        /// still throws on an empty collector ID or host ID 0.
        /// </summary>
        private int ExtractAssembly(IHost host, string collectorID)
        {
            DeploymentInvoker uiController = ProcessPlugin(collectorID, host.HostID);
            int? num = (uiController?.ul?.Hop);
            return num == null ? 0 : num.GetValueOrDefault();
        }

        /// <summary>
        /// Runs only once no time graphs remain: mode versionLength switches to userData and stops
        /// there, while mode keywordsList turns live scrolling on.
        /// </summary>
        private void DeleteDevice(BuilderStream args)
        {
            if (!TgvmCollection.HasTimeGraphs)
            {
                if (sy.InteractionMode == PathContext.AssemblyList.versionLength)
                {
                    sy.InteractionMode = PathContext.AssemblyList.userData;
                    return;
                }
                if (sy.InteractionMode == PathContext.AssemblyList.keywordsList)
                {
                    sy.IsLiveScrolling = true;
                }
            }
        }

        /// <summary>
        /// Builds items one host at a time in the order of summary.Hosts; each await finishes
        /// before the next host starts, and the first failure ends the loop.
        /// </summary>
        public async Task AttachCondition()
        {
            foreach (ISummaryHost summaryItem in summary.Hosts)
            {
                await CleanGroup(summaryItem.CollectorID, summaryItem.HostID).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Updates only items of the collector whose config name differs and notifies each, then
        /// forwards the args through GenerateFile even when nothing changed.
        /// </summary>
        private void DetachCommand(IConfigurationChangedArgs args) { foreach (var device in items.SplitClient(o => o.CollectorID == args.CollectorID && o.ul.ConfigName != args.ConfigurationName)) { device.ul.ConfigName = args.ConfigurationName; IncreaseToolbar(device); }; GenerateFile?.Invoke(args); }
        /// <summary>
        /// Same pattern for collector status: only items whose status differs are set and reported
        /// as HostUpdated.
        /// </summary>
        private void JoinSymbol(ICollectorStatusEventArgs args) { foreach (var device in items.SplitClient(o => o.CollectorID == args.CollectorID && o.ul.CollectorStatus != args.NewStatus)) { device.ul.CollectorStatus = args.NewStatus; IncreaseToolbar(device); } }
        /// <summary>
        /// Copies the event to a local first so a handler removed between the check and the call
        /// cannot cause a null call.
        /// </summary>
        private void TestActivity(string summaryUniqueID, string newName) { SymbolTable handler = IncreaseAddin; handler?.Invoke(summaryUniqueID, newName); }

        /// <summary>
        /// Feeds the item through OpenEmulator with ProcessDesigner.keywordsList as its stat, so a
        /// HostUpdated notice goes out only if the item reports a change.
        /// </summary>
        private void QuoteMenu(IHostNameResolutionArgs args)
        {
            DeploymentInvoker uiController = ProcessPlugin((args).CollectorID, args.HostID);
            if (uiController != null)
            {
                OpenEmulator(uiController, ProcessDesigner.keywordsList);
            }
        }

        /// <summary>
        /// Gathers the items hit by a summary change and raises ReducePlugin for each with the same
        /// change type; HostAdded builds the item, HostRemoved hands matches to SaveStore, a
        /// positive host ID picks one item, and otherwise a collector ID picks all of its items.
        /// </summary>
        private async void OrderWindow(ISummaryChangedEventArgs args)
        {
            try
            {
                List<DeploymentInvoker> many = new List<DeploymentInvoker>();
                if (args.ChangeType == SummaryChangeType.HostAdded)
                {
                    DeploymentInvoker host = await CleanGroup(args.CollectorID, args.HostID).ConfigureAwait(false);
                    many.Add(host);
                }
                else if (args.ChangeType == SummaryChangeType.HostRemoved)
                {
                    // Iterates a snapshot from ReduceMethod, so SaveStore can change items while
                    // this loop runs.
                    items.ReduceMethod().ForEach(i =>
                    {
                        if (i.um.HostID == args.HostID && i.CollectorID == args.CollectorID)
                        {
                            SaveStore(i, false);
                            many.Add(i);
                        }
                    });
                }
                else if (args.HostID > 0)
                {
                    // Reached for other change types with a host ID; a missing item simply yields
                    // no notice.
                    var host = items.UnregisterView(item => item.um.HostID == args.HostID && item.CollectorID == args.CollectorID);
                    if (host != null)
                    {
                        many.Add(host);
                    }
                }
                else if (!string.IsNullOrEmpty(args.CollectorID))
                {
                    many = items.SplitClient(item => item.CollectorID == args.CollectorID);
                }

                // Checked before the loop so no notices are built when nobody listens; the
                // HostAdded item is created either way.
                if (ReducePlugin != null)
                {
                    foreach (var item in many)
                    {
                        ReducePlugin?.Invoke(new DockingPaneToken()
                        {
                            TargetItem = item,
                            Change = args.ChangeType
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                UnregisterView(ex);
            }
        }

        #endregion

        #region Public API

        /// <summary>
        /// Cancellation during removal is swallowed; any other exception reaches the caller.
        /// </summary>
        public void BuildSolution(string collectorID)
        {
            try
            {
                this.summary.RemoveAllHostsFromSession(collectorID);
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// A null item is ignored; otherwise removal goes through the summary, whose HostRemoved
        /// event then reaches OrderWindow.
        /// </summary>
        public void EnablePlugin(DeploymentInvoker item)
        {
            if (item != null)
            {
                summary.RemoveHost(item.CollectorID, item.um.HostID);
            }
        }

        /// <summary>
        /// Closes the collector first only when asked, then passes the item to
        /// items.IncreaseActivity.
        /// </summary>
        private void SaveStore(DeploymentInvoker item, bool closeCollector)
        {
            if (closeCollector)
            {
                item.Collector.Close(false);
            }
            items.IncreaseActivity(item);
        }

        private void QuoteLine()
        {
            // Queues a full refresh in modes pathHandle and versionLength always, and in
            // keywordsList or userData only while live scrolling is off.
            if (sy.InteractionMode == PathContext.AssemblyList.pathHandle || sy.InteractionMode == PathContext.AssemblyList.versionLength || (((sy.InteractionMode == PathContext.AssemblyList.keywordsList || sy.InteractionMode == PathContext.AssemblyList.userData) && !sy.IsLiveScrolling)))
            {
                pendingUpdates.TryAdd(refreshAllKey, null);
                var u = updateSignal.Set();
            }
        }

        /// <summary>
        /// Requests a full refresh with no mode condition.
        /// </summary>
        private void Order()
        {
            var unused = pendingUpdates.TryAdd(refreshAllKey, null);
            updateSignal.Set();
        }

        /// <summary>
        /// Requests a full refresh only while live scrolling is on, the opposite condition to
        /// QuoteLine for keywordsList and userData.
        /// </summary>
        private void BatchBuildPane()
        {
            if (sy.IsLiveScrolling)
            {
                var unused = pendingUpdates.TryAdd(refreshAllKey, null);
                var unused1 = updateSignal.Set();
            }
        }

        /// <summary>
        /// Host ID 0 is skipped here because ProcessPlugin would throw on it.
        /// </summary>
        private void CheckActivator(ITraceEventArgs args)
        {
            if (args.HostID != 0)
            {
                var uiController = ProcessPlugin(args.CollectorID, args.HostID);

                if (uiController != null)
                {
                    // MostRecentTrace only moves forward; an older trace date leaves it unchanged.
                    if (sy.MostRecentTrace < args.TraceDate)
                    {
                        sy.MostRecentTrace = args.TraceDate;
                    }

                    // Without instant updates the item is not queued here and waits for the next
                    // full refresh; the toolbar still gets the event below.
                    if (sy.InstantTraceGraphHostUpdates)
                    {
                        pendingUpdates.TryAdd(uiController.UniqueID, uiController);
                        updateSignal.Set();
                    }

                    TgvmCollection.SyncResult(args, true);
                }
            }
        }

        /// <summary>
        /// Creates a trace on a sentinel, looks up the new collector by the returned ID and then
        /// builds and registers the item for its target host; the collector is returned whether or
        /// not an item was made.
        /// </summary>
        public async Task<ICollector> GenerateConfig(string targetDescription, string configID, TimeSpan traceInterval, long sentinelID)
        {
            string traceID = await sz.CreateNewTraceOnSentinel(targetDescription, configID, traceInterval, sentinelID, false).ConfigureAwait(false);

            ICollector collector = await sz.GetCollectorByIDAsync(traceID).ConfigureAwait(false);

            await CloneNetwork(collector.CollectorID, collector.TargetHost.HostID).ConfigureAwait(false);
            return collector;
        }

        /// <summary>
        /// Same sequence as GenerateConfig but the trace is created from a hostname and IP,
        /// optionally started at once.
        /// </summary>
        public async Task<ICollector> UncheckForm(string targetDescription, string targetHostname, IPAddress targetIP, string configID, TimeSpan traceInterval, bool autoStart = true)
        {
            string traceID = await sz.CreateNewTraceAsync(targetDescription, targetIP, targetHostname, configID, traceInterval, null, autoStart).ConfigureAwait(false);

            ICollector collector = await sz.GetCollectorByIDAsync(traceID).ConfigureAwait(false);
            await CloneNetwork(collector.CollectorID, collector.TargetHost.HostID).ConfigureAwait(false);

            return collector;
        }

        /// <summary>
        /// The host is added to the summary only when an item came back, so a failed build leaves
        /// the summary unchanged.
        /// </summary>
        public async Task<DeploymentInvoker> CloneNetwork(string collectorID, int hostID)
        {
            DeploymentInvoker devInv = await CleanGroup(collectorID, hostID).ConfigureAwait(false);

            if (devInv != null)
            {
                summary.AddHost(collectorID, hostID);
            }

            return devInv;
        }

        /// <summary>
        /// Async lookup by ID; when the collector is not found the result is DomainFactory.Value.
        /// </summary>
        private async Task<DeploymentInvoker> CleanGroup(string collectorID, int hostID)
        {
            DeploymentInvoker dev = DomainFactory.Value;
            ICollector collector = await sz.GetCollectorByIDAsync(collectorID).ConfigureAwait(false);

            if (collector != null)
            {
                IHost host = collector.GetHost(hostID);
                DeploymentInvoker devInv = CleanGroup(collector, host);
                dev = devInv;
            }
            return dev;
        }

        /// <summary>
        /// Builds or finds the item for one collector and host: a null host means the collector's
        /// target host, and both collector ID and host ID must be valid or it throws.
        /// </summary>
        private DeploymentInvoker CleanGroup(ICollector collector, IHost host)
        {
            DeploymentInvoker devInv = DomainFactory.Value;

            if (collector == null)
            {
                return null;
            }

            bool isTargetHost = false;
            if (host == null)
            {
                host = collector.TargetHost;
                isTargetHost = true;
            }
            else
            {
                // Interface operands, so this compares references, not host IDs.
                isTargetHost = (collector.TargetHost == host);
            }

            if (host != null)
            {
                if (string.IsNullOrEmpty(collector.CollectorID))
                {
                    throw new Exception("Trace ID is not valid!");
                }

                if (host.HostID == 0)
                {
                    throw new Exception("Host ID is not valid!");
                }

                string traceName = collector.GetConfigurationName();
                CollectorStatus status = collector.GetStatus();
                string sentinelName = collector.GetSentinelName();

                // Match is by session ID and host ID, not collector ID; the factory makes a
                // one-element array only when items.UpdateMemory needs a new item, and the first
                // result is taken.
                devInv = items.UpdateMemory(item => item.SessionID == collector.SessionID && item.um.HostID == host.HostID, () => { return new DeploymentInvoker[] { new DeploymentInvoker(host, collector, isTargetHost, traceName, status, sentinelName) }; }).FirstOrDefault();

                // Also moves MostRecentTrace forward to the end of the collector's data range when
                // that is later.
                if (sy.MostRecentTrace < collector.GetDataTemporals().End)
                {
                    sy.MostRecentTrace = collector.GetDataTemporals().End;
                }
            }

            return devInv;
        }

        public void RegisterOutline(DeploymentInvoker item)
        {
            item.Collector.Start();
        }

        public void FindTemplate(DeploymentInvoker item)
        {
            CollectorStatus closed = item.Collector.Pause();
        }

        /// <summary>
        /// Closes the collector without the flag SaveStore can set, then drops the host's view from
        /// the toolbar.
        /// </summary>
        public void GeneratePath(DeploymentInvoker item)
        {
            CollectorStatus closed = item.Collector.Close(false);
            TgvmCollection.RemoveView(item.um);
        }

        public bool ReduceBitmap(string collectorID)
        {
            return items.TestDirectory(item => item.CollectorID == collectorID);
        }

        /// <summary>
        /// Unlike ProcessPlugin, which returns null when nothing matches, this overload throws when
        /// no item exists.
        /// </summary>
        public ClientCollection EditMemory(int hostID, string collectorID)
        {
            DeploymentInvoker uiController = ProcessPlugin(collectorID, hostID);

            if (uiController != null)
            {
                return EditMemory(uiController);
            }

            throw new Exception("No hosts exist for the specified collector ID and host ID.");
        }

        /// <summary>
        /// Works through the found item's collector, not the one passed in; when no item matches,
        /// nothing happens.
        /// </summary>
        public void AddBuilder(ICollector collector, IHost host)
        {
            var instance = ProcessPlugin(collector.CollectorID, host.HostID);

            if (instance != null)
            {
                instance.Collector.ReResolveDnsName(host.HostID);
            }
        }

        public void ResolveStore(ICollector collector, IHost host, string newName)
        {
            var instance = ProcessPlugin(collector.CollectorID, host.HostID);

            if (instance != null)
            {
                instance.Collector.RenameHost(host.HostID, newName);
            }
        }

        public ClientCollection EditMemory(DeploymentInvoker item)
        {
            return EditMemory(item.Collector, item.um);
        }

        /// <summary>
        /// Time bounds are taken from the view's own collector and set on the view before it is
        /// returned.
        /// </summary>
        public ClientCollection EditMemory(ICollector collector, IHost host)
        {
            var dashboard = TgvmCollection.HostView(host, collector.CollectorID);
            var timeRange = dashboard.Collector.GetDataTemporals();
            dashboard.MostRecentTime = timeRange.End;
            dashboard.OldestPossibleTime = timeRange.Start;
            return dashboard;
        }

        /// <summary>
        /// Empty collector ID or host ID 0 throw before the lookup; an InvalidOperationException
        /// from the lookup is rethrown with both IDs in the message.
        /// </summary>
        public DeploymentInvoker ProcessPlugin(string collectorID, int hostID)
        {
            if (string.IsNullOrEmpty(collectorID))
            {
                throw new Exception("CollectorID is not valid!");
            }

            if (hostID == 0)
            {
                throw new Exception("HostID is not valid!");
            }

            try
            {
                return items.UnregisterView(item => item.CollectorID == collectorID && item.um.HostID == hostID);
            }
            catch (InvalidOperationException ex)
            {
                throw new Exception(string.Format("Multiple hosts exist with the given CollectorID ({0}) and HostID ({1}). This should absolutely not be possible the way it is, I'll have  to seriously rethink hot targets during a rewrite!", collectorID, hostID), ex);
            }
        }

        #endregion

        #region Disposable

        /// <summary>
        /// Cancel must come before Set so the woken worker sees the cancellation and exits instead
        /// of running another update.
        /// </summary>
        public override void Dispose()
        {
            cancellation.Cancel();
            updateSignal.Set();
            summary.TraceHopEvent -= new ControlSite(CheckActivator);
            summary.HostNameResolved -= new PackageStack(QuoteMenu);
            summary.SummaryChanged -= new ResourceSet(OrderWindow);
            summary.TargetHostChanged -= new SelectionOptions(CleanFile);
            summary.SummaryRenamed -= new Action<string, string>(TestActivity);
            summary.CollectorConfigurationChanged -= new PartitionSet(DetachCommand);
            // ReducePlugin only got OrderIcon if SearchSelection ran, which is also the only place
            // pendingChanges is set.
            if (pendingChanges != null)
            {
                ReducePlugin -= new ToolbarConverter(OrderIcon);
            }
            summary?.Dispose();
            base.Dispose();
        }

        #endregion

        #region Data Management

        /// <summary>
        /// Only for all-targets summaries: items whose collector is closed go to SaveStore, then
        /// running collectors with no item get one for their target host.
        /// </summary>
        public void ListNode()
        {
            if (IsAllTargets)
            {
                items.SplitClient(item => item.ul.CollectorStatus == CollectorStatus.Closed).ForEach(ViewQueue);

                // Check running collectors and add them to list if necessary
                string[] runningCollectorIDs = sz.GetRunningCollectorsIDs();
                for (int i = 0; i < (runningCollectorIDs).Length; i++)
                {
                    string collectorID = runningCollectorIDs[i];
                    // Checks by collector ID alone, so a collector that already has any item is
                    // skipped.
                    if (items.UnregisterView(item => item.Collector.CollectorID == collectorID) == null)
                    {
                        ICollector newCol = sz.GetCollectorByID(collectorID);
                        if (newCol != null)
                        {
                            // Synchronous collector lookup, unlike the async paths; CleanGroup is
                            // called for its effect on items.
                            var h = CleanGroup(newCol, newCol.TargetHost);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the update on the caller's thread at once instead of waking the worker.
        /// </summary>
        public void SaveBuilder()
        {
            pendingUpdates.TryAdd(refreshAllKey, null);
            UncheckServer();
        }

        /// <summary>
        /// Same full refresh as SaveBuilder, but left to the worker thread.
        /// </summary>
        public void EnablePage()
        {
            pendingUpdates.TryAdd(refreshAllKey, null);
            updateSignal.Set();
        }

        /// <summary>
        /// Drains pendingUpdates, fetches stats per item for the focus window, applies them, then
        /// recomputes tu and re-sorts; a refresh-all entry replaces anything gathered so far with
        /// every item.
        /// </summary>
        public void UncheckServer()
        {
            List<DeploymentInvoker> uInvItems = new List<DeploymentInvoker>();

            foreach (KeyValuePair<string, DeploymentInvoker> uInv in pendingUpdates)
            {
                // If refreshAllKey is in the queue, that means global refresh was requested, and we should just update all.
                if (pendingUpdates.TryRemove(refreshAllKey, out _))
                {
                    // Items gathered before the marker was found are dropped here, since the full
                    // list includes them.
                    uInvItems = items.ReduceMethod();
                    pendingUpdates.Clear();
                    break;
                }
                else
                {
                    // Out value is the item stored with that key; if another thread removed it
                    // first it is skipped.
                    if (pendingUpdates.TryRemove(uInv.Key, out DeploymentInvoker uiController))
                    {
                        uInvItems.Add(uiController);
                    }
                }
            }

            foreach (DeploymentInvoker ui in uInvItems)
            {
                DateTime start = sy.FocusLeftTime;
                DateTime end = sy.FocusRightTime;
                // In mode pathHandle the window starts at DateTime.MinValue, so stats cover all
                // data up to the focus end.
                if (sy.InteractionMode == PathContext.AssemblyList.pathHandle)
                {
                    start = DateTime.MinValue;
                }

                var stuff = ui.Collector.GetTraceStatsByHostIDs(new int[1] { ui.um.HostID }, start, end, ColDefs.StatDefs.HidePage());

                // Cancellation is checked only for items with stats or a collector that is not
                // closed, and it ends the whole update, skipping the tu pass and re-sort.
                if (stuff != null || ui.Collector.GetStatus() != CollectorStatus.Closed)
                {
                    if (cancellation.IsCancellationRequested)
                    {
                        return;
                    }

                    if (stuff != null)
                    {
                        // Stats are applied only when exactly one row came back for the single
                        // host asked for.
                        if (stuff.Stats?.Length == 1)
                        {
                            stuff.SetStatDefs(ColDefs.StatDefs);
                            OpenEmulator(ui, stuff.Stats[0]);
                        }
                    }
                }
            }

            // Skipped when nothing was drained, so a signal with an empty queue sends no notices.
            if (uInvItems.Any())
            {
                // tu gets the value items.DisconnectLine computes from each item's ul.Maximum.
                float newMaxGlobalValue = items.DisconnectLine(item => item.ul.Maximum);

                if ((newMaxGlobalValue != tu))
                {
                    tu = newMaxGlobalValue;
                }

                // Items whose UpdateRouteMaxLatency reports a change against tu each get a
                // HostUpdated notice.
                items.SplitClient(item => (item.ul.UpdateRouteMaxLatency(tu))).ForEach(item => {
                    IncreaseToolbar(item);
                });

                AddWindow();
            }
        }

        /// <summary>
        /// Worker loop: names the thread, pauses for the debounce unless instant updates are on,
        /// then blocks until updateSignal is set; signals set during the pause stay pending, so a
        /// burst leads to one UncheckServer call.
        /// </summary>
        private void AttachSymbol()
        {
            ImageConverter.ReduceMethod("SummaryStatUpdater");
            // Never set, so each WaitOne on it is just a timed sleep of StatUpdateDebounceWait.
            ManualResetEvent resetEvent = new ManualResetEvent(false);

            while (!cancellation.IsCancellationRequested)
            {
                if (StatUpdateDebounceWait.Ticks > 0)
                {
                    if (!sy.InstantTraceGraphHostUpdates)
                    {
                        var result = resetEvent.WaitOne(StatUpdateDebounceWait);
                    }
                }
                var unused = updateSignal.WaitOne();

                // Checked after waking because Dispose sets the signal only to end the loop.
                if (cancellation.IsCancellationRequested)
                {
                    return;
                }

                UncheckServer();
            }
        }

        /// <summary>
        /// Every per-item notice uses HostUpdated; with SearchSelection set up it lands in
        /// pendingChanges.
        /// </summary>
        private void IncreaseToolbar(DeploymentInvoker keywordsList)
        {
            ReducePlugin?.Invoke(new DockingPaneToken() { TargetItem = keywordsList, Change = SummaryChangeType.HostUpdated });
        }

        /// <summary>
        /// Applies host and stat data to an item's ul and sends one notice only if either update
        /// reports a change.
        /// </summary>
        public void OpenEmulator(DeploymentInvoker keywordsList, IRouteHostStat pathHandle)
        {
            bool flag1 = false;
            bool flag2 = false;
            ProjectSet ul = keywordsList.ul;
            // Hop number comes from the stat definitions for this stat at index 0; with no stat or
            // no definitions it is 0.
            ushort num = (ushort)((pathHandle == null) ? null : (pathHandle.StatDefs?.HostHopNumber[pathHandle, 0])).GetValueOrDefault();
            if (keywordsList.um != null)
            {
                // ul.Update runs only when um is set; Hop is written only when a stat is given.
                flag2 = ul.Update((int)num, keywordsList.uo, keywordsList.um);
            }
            if (pathHandle != null)
            {
                flag1 = ul.UpdateStats(pathHandle);
                ul.Hop = num;
            }
            if (flag1 | flag2)
            {
                this.IncreaseToolbar(keywordsList);
            }
        }

        /// <summary>
        /// Re-applies the stored sort after stats change; does nothing until a sort has been set.
        /// </summary>
        public void AddWindow()
        {
            if (CurrentSort != null)
            {
                RebuildToolbox(CurrentSort, CurrentSortAscending);
            }
        }

        /// <summary>
        /// A RandomComparer is stored as a new PageInvoker, while the comparer list below starts
        /// with the comparer as passed; a null comparer clears the sort and stops.
        /// </summary>
        public void RebuildToolbox(MethodStack keywordsList, bool pathHandle)
        {
            if (keywordsList is RandomComparer)
            {
                CurrentSort = new PageInvoker();
            }
            else
            {
                CurrentSort = keywordsList;
            }
            CurrentSortAscending = pathHandle;
            if (CurrentSort != null)
            {
                string[] array = new string[3]
                {
                    "LossRate",
                    "Latency",
                    "Jitter"
                };

                // Order sets priority: the main comparer, then LossRate, Latency and Jitter, then
                // MemoryContext as the last tie-break.
                var list = new List<IComparer<ProjectSet>>()
                {
                    keywordsList
                };

                foreach (string text in array)
                {
                    var methodStack = this.ColDefs.LoadPackage(text);
                    // Missing columns and the main comparer itself are skipped, so no key is
                    // compared twice.
                    if (methodStack != null && !object.ReferenceEquals(keywordsList, methodStack))
                    {
                        list.Add(methodStack);
                    }
                }

                list.Add(new MemoryContext());

                // HidePage is raised only when items.IncreaseAddin returns true.
                if (items.IncreaseAddin(new RegistrySettings(list, pathHandle)))
                    this.HidePage?.Invoke(this);
            }
        }

        /// <summary>
        /// Runs on the render queue: replays every queued change, calls the render-complete handler
        /// once, then clears renderScheduled.
        /// </summary>
        private void ListSolution()
        {
            while (this.pendingChanges.Any())
            {
                DockingPaneToken dai;
                if (this.pendingChanges.TryDequeue(out dai))
                {
                    this.onItemChange(dai);
                }
            }
            this.onRenderComplete();
            // A change queued after the drain but before this reset found the flag at 1 and did
            // not schedule; the check below picks it up.
            int previousState = Interlocked.CompareExchange(ref renderScheduled, 0, 1);
            if (this.pendingChanges.Any())
            {
                // Re-arms scheduling for changes left in the queue, since their own OrderIcon
                // calls scheduled nothing.
                this.OrderIcon(null);
            }
        }

        /// <summary>
        /// Used by ListNode for closed items; SaveStore is called without closing the collector.
        /// </summary>
        private void ViewQueue(DeploymentInvoker keywordsList)
        {
            SaveStore(keywordsList, false);
        }

        #endregion
    }
}
