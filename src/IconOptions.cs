/*
 * Keeps one GroupManager line per collector and host pair for a summary, updates those lines from
 * the summary's events, and refreshes their trace stats on a background thread. Summary events
 * change lines and report each change as a DockingPaneHelper through AddNode. Once ShowPane has
 * installed a dispatcher, those changes are queued in _summaryItemChanges and drained on the
 * dispatcher by AttachStub. ExitSolution starts a long-running loop that waits on waitHandle and
 * then calls OpenDeployment, which reads the pending entries in items: the wakeKey entry means
 * every line, and other entries are single lines keyed by UniqueID. OpenDeployment fetches stats
 * for those lines and reapplies the current sort. Dispose cancels the loop, wakes it so it can
 * exit, and unhooks the summary handlers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Model.EventArg;
using Seldevel.ObjectDataGrid;
using Seldevel.Settings;

namespace IxdaRex {

    public class IconOptions : EditorDesigner {
        #region IconOptionsEvents
        /// <summary>
        /// Raised by GenerateFile with this instance when display.AddCondition reports that the new
        /// comparer was applied.
        /// </summary>
        public event FormStream EditReference;

        /// <summary>
        /// Carries every line change. ShowPane subscribes SaveConfig here, and BuildStore and
        /// UpdatePartition raise it only when a handler is attached.
        /// </summary>
        public event MethodSet AddNode;

        /// <summary>
        /// Raised by CopyOutline with the old and new summary names.
        /// </summary>
        public event ToolbarResolver AddCondition;

        /// <summary>
        /// Raised by QuoteBuilder for every target host change, whether or not a matching line was
        /// found.
        /// </summary>
        public event ToolbarEventArgs BuildQueue;

        /// <summary>
        /// Raised by CloseActivity after the affected lines have taken the new configuration name.
        /// </summary>
        public event Action<IConfigurationChangedArgs> RemoveDisk;
        #endregion IconOptionsEvents

        /// <summary>
        /// Receives an action to run elsewhere. QueueDispatcher is called with AttachStub, or with
        /// a lambda that calls QueueHandler.
        /// </summary>
        public delegate void DeploymentType(Action scheduleActionInRenderQueue);
        /// <summary>
        /// Handles one change. AttachStub calls it for each queued change, and QuoteBuilder calls
        /// it through the dispatcher.
        /// </summary>
        public delegate void EditorDictionary(DockingPaneHelper summaryItemChange);
        public delegate void MethodSet(DockingPaneHelper itemChange);

        #region RouteLines
        /// <summary>
        /// Cancelled only in Dispose. ConnectDialog and OpenDeployment check it so the stats loop
        /// stops.
        /// </summary>
        private CancellationTokenSource _cancellation = new CancellationTokenSource();
        /// <summary>
        /// Pending stat refreshes. Line entries are keyed by UniqueID; the wakeKey entry has a null
        /// value and means refresh every line.
        /// </summary>
        private ConcurrentDictionary<String, GroupManager> items = new ConcurrentDictionary<String, GroupManager>();
        /// <summary>
        /// A fresh GUID string for each instance, used only as the refresh-everything key in items.
        /// </summary>
        private string wakeKey = Guid.NewGuid().ToString();
        /// <summary>
        /// Auto-reset, so several Set calls made before ConnectDialog waits release it only once.
        /// </summary>
        private AutoResetEvent waitHandle = new AutoResetEvent(false);
        /// <summary>
        /// How long ConnectDialog sleeps before each wait, so bursts of wake requests are folded
        /// into one pass. Zero or negative disables the sleep.
        /// </summary>
        private TimeSpan statUpdateDebounceWait = TimeSpan.FromMilliseconds(50);
        private OutlineEditor<GroupManager> display = new OutlineEditor<GroupManager>();

        /// <summary>
        /// Holds the last value of display.BuildQueue over each line's ul.Maximum. CloneDatabase
        /// passes it to ul.OpenSelection.
        /// </summary>
        public float tu;

        public TimeSpan StatUpdateDebounceWait {
            get { return statUpdateDebounceWait; }
            set { statUpdateDebounceWait = value; }
        }

        /// <summary>
        /// Wraps the list from display.ClearTextFile, so callers cannot add or remove lines through
        /// it.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<GroupManager> ViewResource() {
           return display.ClearTextFile().AsReadOnly();
        }

        /// <summary>
        /// Passes a selector of each line's Count to display.ClearBookmark and returns the count
        /// through the out parameter.
        /// </summary>
        public bool CheckTextFile(out int count) {
           return display.ClearBookmark(e => e.Count, out count);
        }

        /// <summary>
        /// HasItems uses an always-true predicate, so it is true when display holds at least one
        /// line.
        /// </summary>
        public bool HasItems => display.ViewResource(l => true);
        /// <summary>
        /// A null line gives a null name here, so it counts as having no sentinel.
        /// </summary>
        public bool HasSentinelRows => display.ViewResource(l => !String.IsNullOrEmpty(l?.ul.SentinelName));
        public bool RebuildMenuItem() {
            return currentSummary.AnyRequireEntireDataAggregation();
        }
        #endregion RouteLines

        /// <summary>
        /// Set by the constructor from the summary and replaced by CopyPciture; ClearTextFile
        /// returns it.
        /// </summary>
        private string _configurationId;      // The settings configuration ID we are traced under, if any

        /// <summary>
        /// Stored by IncreaseTextFile and returned by PrintBitmap; nothing else in this class reads
        /// it.
        /// </summary>
        private TimeSpan _traceTimerInterval;

        private MenuItemDesigner _menu;

        private ISummary currentSummary;

        /// <summary>
        /// QueueDispatcher, QueueHandler, statUpdateDelegate and _summaryItemChanges are all set
        /// only by ShowPane, so they are null until it runs.
        /// </summary>
        private DeploymentType QueueDispatcher;
        private EditorDictionary QueueHandler;
        private ConcurrentQueue<DockingPaneHelper> _summaryItemChanges;
        private Action statUpdateDelegate;
        /// <summary>
        /// Set to 0 or 1 with Interlocked. A value of 1 means an AttachStub call is already
        /// scheduled or running.
        /// </summary>
        private int _summaryItemChangeTasksPending;
        /// <summary>
        /// Set once by ExitSolution and never cleared, so the stats loop can be started only once
        /// per instance.
        /// </summary>
        private bool _runningSendStatUpdateLoop;

        /// <summary>
        /// ColDefs keeps the result of columnDefinitions.PrintBitmap, while DefaultColDefs keeps
        /// the provider itself. With loadHosts, OrderQueue starts loading lines without being
        /// awaited, and its errors go to SavePlugin.
        /// </summary>
        public IconOptions(IPingServer pingServer, ISummary summary, DisplaySettings displaySettings, GeneralSettings generalSettings, DatabaseProvider columnDefinitions, LicenseStatusMode licenseStatusMode, bool loadHosts = false) : base(pingServer, displaySettings, generalSettings) {
            sz = pingServer;
            currentSummary = summary;
            EffectiveMode = licenseStatusMode;
            _configurationId = currentSummary.ConfigurationID;
            ColDefs = columnDefinitions.PrintBitmap();
            DefaultColDefs = columnDefinitions;
            if (loadHosts) {
                OrderQueue();
            }
            TgvmCollection = new MenuItemDesigner(pingServer, this, true, EffectiveMode);
            TgvmCollection.yq = new MenuItemDesigner.ResourceType(FindPackage);
            TgvmCollection.IncreaseTextFile += new DomainOptions(SavePlugin);
            TgvmCollection.CopyPciture += CheckAspect;
            // These summary handlers keep the lines in step with host, trace, name, configuration
            // and collector status changes.
            currentSummary.TraceHopEvent += TestPciture;
            currentSummary.HostNameResolved += FreeComponent;
            currentSummary.TargetHostChanged += QuoteBuilder;
            currentSummary.SummaryChanged += UpdatePartition;
            currentSummary.SummaryRenamed += CopyOutline;
            currentSummary.CollectorConfigurationChanged += CloseActivity;
            currentSummary.CollectorStatusChanged += SplitPackage;
            // These handlers on sy put wakeKey into items and wake the stats loop, each under its
            // own condition.
            sy.EditReference += DisableQueue;
            sy.PrintBitmap += ShowDisk;
            sy.OpenSelection += ExtractConnection;
        }

        #region ConfigurationID

        public override string ClearTextFile() {
            return _configurationId;
        }

        #endregion ConfigurationID

        /// <summary>
        /// _configurationId is replaced before the await, so ClearTextFile returns the new ID even
        /// if SetConfigIDAsync then fails. Cancellation is ignored, other errors go to SavePlugin,
        /// and because the method is async void the caller cannot await it.
        /// </summary>
        public override async void CopyPciture(String configId) {
            try {
                _configurationId = configId;
                await currentSummary.SetConfigIDAsync(configId).ConfigureAwait(false);
            } 
            catch (OperationCanceledException) {
            }
            catch (Exception ex) {
                SavePlugin(ex);
            }
        }

        #region TraceTimer settings

        public override TimeSpan PrintBitmap() {
            return _traceTimerInterval;
        }

        public override void IncreaseTextFile(TimeSpan value) {
            _traceTimerInterval = value;
        }
        #endregion TraceTimer settings

        #region MenuItemInfo and Scope handling
        /// <summary>
        /// Assigned in the constructor. FindPackage, SavePlugin and CheckAspect are wired to it
        /// there.
        /// </summary>
        public override MenuItemDesigner TgvmCollection {
            get { return _menu; }
            protected set { _menu = value; }
        }

        public LicenseStatusMode EffectiveMode { get; private set; }

        public ControlDictionary CurrentSort { get; private set; }
        public bool CurrentSortAscending { get; private set; }
        #endregion MenuItemInfo and Scope handling

        public bool IsAllTargets => currentSummary.IsAllTargets;

        public String Name {
            // Returns an empty string and ignores assignment when there is no summary. Most other
            // members use currentSummary without a null check.
            get { return currentSummary != null ? currentSummary.Name : String.Empty; }
            set
            {
                if (currentSummary != null)
                    currentSummary.Name = value;
            }
        }

        public string UniqueID { get => currentSummary.UniqueID; }

        #region TargetHostChanged

        /// <summary>
        /// Updates the IP address on the matching line and, if ShowPane has run, sends the change
        /// straight to QueueHandler through the dispatcher rather than through the
        /// _summaryItemChanges queue. Without a dispatcher only the IP address changes.
        /// </summary>
        private void QuoteBuilder(ITargetHostChangedArgs e) {
            DockingPaneHelper ea = new DockingPaneHelper { Change = SummaryChangeType.HostIPChanged };
            GroupManager lineForEventArgs = display.SavePlugin(l => l.CollectorID == e.CollectorID && l.um.HostID == e.HostID);
            if (lineForEventArgs != null) {
                lineForEventArgs.um.IPAddress = e.IPAddress;
                ea.TargetItem = lineForEventArgs;
                this.QueueDispatcher?.Invoke(() => QueueHandler(ea));
            }
            this.BuildQueue?.Invoke(e);
        }

        #endregion TargetHostChanged

        /// <summary>
        /// LongRunning gives the loop its own thread, since ConnectDialog blocks on waitHandle for
        /// as long as the instance lives. A second call throws even after Dispose has ended the
        /// loop.
        /// </summary>
        public void ExitSolution() {
            if (_runningSendStatUpdateLoop) {
                throw new Exception("Infinite loop, can't call this twice!");
            }
            _runningSendStatUpdateLoop = true;
            Task.Factory.StartNew(ConnectDialog, TaskCreationOptions.LongRunning);
        }

        #region AddSummaryChangeDispatcher
        /// <summary>
        /// Add Dispatcher so we can bubble events from the background thread to the UI thread
        /// without coupling.
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="handler"></param>
        /// <param name="statDelegate"></param>
        public void ShowPane(DeploymentType dispatcher, EditorDictionary handler, Action statDelegate) {
            // Only one dispatcher may be installed. Subscribing SaveConfig to AddNode makes later
            // BuildStore and UpdatePartition changes go through the queue.
            if (QueueDispatcher != null) {
                throw new Exception("Can't set two dispatchers!");
            }
            this.QueueDispatcher = dispatcher;
            this.QueueHandler = handler;
            this.statUpdateDelegate = statDelegate;
            _summaryItemChanges = new ConcurrentQueue<DockingPaneHelper>();
            this.AddNode += SaveConfig;
        }

        /// <summary>
        /// A null change only asks for a drain. For example, three changes that arrive before the
        /// dispatcher runs are all queued, but only the first one moves the flag from 0 to 1 and
        /// schedules AttachStub.
        /// </summary>
        private void SaveConfig(DockingPaneHelper summaryItemChange) {
            if (summaryItemChange != null) {
                _summaryItemChanges.Enqueue(summaryItemChange);
            }
            if (QueueDispatcher != null) {
                if (Interlocked.CompareExchange(ref _summaryItemChangeTasksPending, 1, 0) == 0) {
                    QueueDispatcher?.Invoke(AttachStub);
                }
            }
        }
        #endregion AddSummaryChangeDispatcher

        private async void OrderQueue() {
            try {
                await DisableNode().ConfigureAwait(false);
            } catch (Exception ex) { SavePlugin(ex); }
        }

        /// <summary>
        /// Returns the hop of the line for this host, or 0 when no line or layout exists.
        /// PublishPlugin throws on an empty collector ID or a zero host ID.
        /// </summary>
        private int FindPackage(IHost host, string collectorID) {
           GroupManager mda1 = PublishPlugin(collectorID, host.HostID);
           return mda1?.ul?.Hop ?? 0;
        }

        /// <summary>
        /// Acts only when TgvmCollection has no time graphs. The node mode becomes
        /// userDataInitialized, and the scrolling mode turns on live scrolling.
        /// </summary>
        private void CheckAspect(ConnectionConverter threadSafeArgs) {
            if (!this.TgvmCollection.HasTimeGraphs) {
                if (sy.InteractionMode == ContextCollection.QueueFactory.node) {
                    sy.InteractionMode = ContextCollection.QueueFactory.userDataInitialized;
                    return;
                }
                if (sy.InteractionMode == ContextCollection.QueueFactory.scrolling) {
                    sy.IsLiveScrolling = true;
                }
            }
        }

        /// <summary>
        /// Builds lines one host at a time, awaiting each before the next.
        /// </summary>
        public async Task DisableNode() {
            foreach (var item in currentSummary.Hosts) {
                await EnableNode(item.CollectorID, item.HostID).ConfigureAwait(false);
            }
        }

        private void CloseActivity(IConfigurationChangedArgs e) {
            // Selects only lines whose name differs, so repeating the same configuration name
            // raises no change events.
            foreach (GroupManager line in display.RebuildMenuItem(l => l.CollectorID == e.CollectorID && l.ul.ConfigName != e.ConfigurationName)) {
                line.ul.ConfigName = e.ConfigurationName;
                BuildStore(line);
            }
            RemoveDisk?.Invoke(e);
        }

        private void SplitPackage(ICollectorStatusEventArgs e) {
            // Lines that already have the new status are skipped, so only real changes are
            // reported.
            foreach (GroupManager line in display.RebuildMenuItem(l => l.CollectorID == e.CollectorID && l.ul.CollectorStatus != e.NewStatus)) {
                line.ul.CollectorStatus = e.NewStatus;
                BuildStore(line);
            }
        }

        private void CopyOutline(string oldName, string newName) {
            AddCondition?.Invoke(oldName, newName);
        }

        /// <summary>
        /// A null stat makes ViewTemplate refresh only the host display part, using hop 0.
        /// </summary>
        private void FreeComponent(IHostNameResolutionArgs e) {
            GroupManager line = PublishPlugin(e.CollectorID, e.HostID);
            if (line != null) {
                ViewTemplate(line, null);
            }
        }

        /// <summary>
        /// HostAdded builds a line, HostRemoved drops the matching lines, and any other change with
        /// a positive host ID reports that one line. A change with only a collector ID reports
        /// every line of that collector. Errors go to SavePlugin because the method is async void.
        /// </summary>
        private async void UpdatePartition(ISummaryChangedEventArgs e) {
            try {
                List<GroupManager> changedLines = new List<GroupManager>();
                if (e.ChangeType == SummaryChangeType.HostAdded) {
                    GroupManager added = await EnableNode(e.CollectorID, e.HostID).ConfigureAwait(false);
                    changedLines.Add(added);
                }
                else if (e.ChangeType == SummaryChangeType.HostRemoved) {
                    display.ClearTextFile().ForEach(l => {
                        if (l.um.HostID == e.HostID && l.CollectorID == e.CollectorID) {
                            // The collector is not closed here; only the line is handed to
                            // display.OpenSelection.
                            PrintReference(l, false);
                            changedLines.Add(l);
                        }
                    });
                }
                else if (e.HostID > 0) {
                    GroupManager line = display.SavePlugin(l => l.um.HostID == e.HostID && l.CollectorID == e.CollectorID);
                    if (line != null) {
                        changedLines.Add(line);
                    }
                }
                else if (!String.IsNullOrEmpty(e.CollectorID)) {
                    changedLines = display.RebuildMenuItem(l => l.CollectorID == e.CollectorID);
                }

                // Change events are built only when something is subscribed to AddNode.
                if (AddNode != null) {
                    foreach (GroupManager lin in changedLines) {
                        AddNode?.Invoke(new DockingPaneHelper { TargetItem = lin, Change = e.ChangeType });
                    }
                }
            }
            catch (Exception ex) {
                SavePlugin(ex);
            }
        }

        /// <summary>
        /// Cancellation is ignored, but any other exception reaches the caller.
        /// </summary>
        public void ShowImage(string collectorID) {
            try {
                currentSummary.RemoveAllHostsFromSession(collectorID);
            } catch (OperationCanceledException) {
            }
        }

        /// <summary>
        /// Only asks currentSummary to remove the host. This class changes its lines only when the
        /// summary's events arrive.
        /// </summary>
        public void SearchForm(GroupManager RouteLine) {
            if (RouteLine != null) {
                currentSummary.RemoveHost(RouteLine.CollectorID, RouteLine.um.HostID);
            }
        }

        /// <summary>
        /// The collector is closed without waiting only when closeCollector is true. The line is
        /// always passed to display.OpenSelection.
        /// </summary>
        private void PrintReference(GroupManager line, bool closeCollector){
            if (closeCollector) {
                line.Collector.Close(false);
            }
            display.OpenSelection(line);
        }

        /// <summary>
        /// Wakes a full refresh in handlerInitialized mode, or in node, scrolling or
        /// userDataInitialized mode when live scrolling is off.
        /// </summary>
        private void DisableQueue() {
            if (sy.InteractionMode == ContextCollection.QueueFactory.handlerInitialized ||
                ((sy.InteractionMode == ContextCollection.QueueFactory.node ||
                  sy.InteractionMode == ContextCollection.QueueFactory.scrolling ||
                  sy.InteractionMode == ContextCollection.QueueFactory.userDataInitialized) && !sy.IsLiveScrolling)) {
                items.TryAdd(wakeKey , null);
                waitHandle.Set();
            }
        }

        /// <summary>
        /// Always requests a full refresh, whatever the interaction mode.
        /// </summary>
        private void ShowDisk() {
            bool b = items.TryAdd(wakeKey, null);
            waitHandle.Set();
        }

        /// <summary>
        /// Requests a full refresh only while live scrolling.
        /// </summary>
        private void ExtractConnection() {
            if (sy.IsLiveScrolling) {
                items.TryAdd(wakeKey, null);
                waitHandle.Set();
            }
        }

        /// <summary>
        /// Events with host ID 0 are ignored. With instant updates the line is queued under its
        /// UniqueID, and TryAdd leaves an entry that is already pending in place. The event is
        /// passed to TgvmCollection whenever a line exists.
        /// </summary>
        private void TestPciture(ITraceEventArgs Item) {
            if (Item.HostID != 0) {
                GroupManager line = PublishPlugin(Item.CollectorID, Item.HostID);
                if (line != null) {
                    if (sy.MostRecentTrace < Item.TraceDate)
                        sy.MostRecentTrace = Item.TraceDate;

                    if (sy.InstantTraceGraphHostUpdates) {
                        items.TryAdd(line.UniqueID, line);
                        waitHandle.Set();
                    }
                    this.TgvmCollection.CopyOutline(Item, true);
                }
            }
        }

        #region AddHostsJSON

        /// <summary>
        /// Async method to start a new trace on a sentinel
        /// </summary>
        /// <param name="collectorId"></param>
        /// <param name="complexId"></param>
        /// <param name="roundTripTimeout"></param>
        /// <param name="traceHop"></param>
        /// <returns></returns>
        public async Task<ICollector> DetachCondition(string collectorId, string complexId, TimeSpan roundTripTimeout, long traceHop) {
            string theCollectorID = await sz.CreateNewTraceOnSentinel(collectorId, complexId, roundTripTimeout, traceHop, false).ConfigureAwait(false);
            var coll = await sz.GetCollectorByIDAsync(theCollectorID).ConfigureAwait(false);
            await BatchBuildComponent(coll.CollectorID, coll.TargetHost.HostID).ConfigureAwait(false);
            return coll;
        }

        /// <summary>
        /// Async helper method
        /// </summary>
        /// <param name="collectorId"></param>
        /// <param name="complexId"></param>
        /// <param name="ipa"></param>
        /// <param name="hostName"></param>
        /// <param name="roundTripTimeout"></param>
        /// <param name="activateOnScreen"></param>
        /// <returns></returns>
        public async Task<ICollector> PublishStore(string collectorId, string complexId, IPAddress ipa, string hostName, TimeSpan roundTripTimeout, bool activateOnScreen=true) {
            string theCollectorID = await sz.CreateNewTraceAsync(collectorId, ipa, complexId, hostName, roundTripTimeout, null, activateOnScreen).ConfigureAwait(false);
            var coll = await sz.GetCollectorByIDAsync(theCollectorID).ConfigureAwait(false);
            await BatchBuildComponent(coll.CollectorID, coll.TargetHost.HostID).ConfigureAwait(false);
            return coll;
        }

        /// <summary>
        /// Async supporting method
        /// </summary>
        /// <param name="collId"></param>
        /// <param name="hid"></param>
        /// <returns></returns>
        public async Task<GroupManager> BatchBuildComponent(string collId, int hid) {
            GroupManager rli = await EnableNode(collId, hid).ConfigureAwait(false);
            if (rli != null) {
                currentSummary.AddHost(collId, hid);
            }

            return rli;
        }

        /// <summary>
        /// Returns null when sz does not find the collector. If GetHost finds no host, the
        /// synchronous overload falls back to the collector's target host.
        /// </summary>
        private async Task<GroupManager> EnableNode(string collectorId, int hid) {
          GroupManager rli = null;
          var col = await sz.GetCollectorByIDAsync(collectorId).ConfigureAwait(false);
          if (col != null) {
           IHost host = col.GetHost(hid);
           rli = EnableNode(col, host);
          }
          return rli;
        }

        /// <summary>
        /// complex is true when the host is the collector's target host or when none was given. The
        /// ID checks throw before display is touched.
        /// </summary>
        private GroupManager EnableNode(ICollector coll, IHost host) {
            GroupManager line = null;
            if (coll == null)
                return null;

            bool complex = false;
            if (host == null) {
                host = coll.TargetHost;
                complex = true;
            }
            else {
                complex = (coll.TargetHost == host);
            }

            if (host != null) {
                if (String.IsNullOrEmpty(coll.CollectorID)) {
                    throw new Exception("CollectorID cannot be null or empty");
                }
                if (host.HostID == 0) {
                    throw new Exception("Host ID cannot be zero");
                }
                string configurationName = coll.GetConfigurationName();
                CollectorStatus collectorStatus = coll.GetStatus();
                string sentinelName = coll.GetSentinelName();
                // Matches on SessionID and host ID, unlike the other lookups, which use
                // CollectorID. The factory builds a single new line, and the first line returned
                // is used.
                line = display.PrintBitmap(
                    li => li.SessionID == coll.SessionID && li.um.HostID == host.HostID,
                    () => new GroupManager[1] { new GroupManager(host, coll, complex, configurationName, collectorStatus, sentinelName) })
                    .FirstOrDefault();
                // Moves the latest trace time on sy forward to the end of the collector's data; it
                // is never moved back.
                if (sy.MostRecentTrace < coll.GetDataTemporals().End) {
                    sy.MostRecentTrace = coll.GetDataTemporals().End;
                }
            }
            return line;
        }

        /// <summary>
        /// The status returned by Start is not used. ReducePage does the same with Pause.
        /// </summary>
        public void IncreaseBitmap(GroupManager line) {
            CollectorStatus status = line.Collector.Start();
        }

        public void ReducePage(GroupManager line) {
            CollectorStatus status = line.Collector.Pause();
        }        

        /// <summary>
        /// Closes the collector without waiting and tells TgvmCollection about the host. The line
        /// itself stays in display.
        /// </summary>
        public void ProcessStub(GroupManager line) {
            CollectorStatus status = line.Collector.Close(false);
            this.TgvmCollection.DisableNode(line.um);
        }

        public bool EnableMethod(string collectorId) {
            return display.ViewResource(l => l.CollectorID == collectorId);
        }
       
        /// <summary>
        /// Note the order: host ID first, then collector ID. Throws when no line matches.
        /// </summary>
        public StoreDesigner RemoveAction(int hid, string collId) {
            GroupManager rli = PublishPlugin(collId, hid);
            if (rli != null) {
                return RemoveAction(rli);
            }

            throw new Exception("Line not found");
        }

        public void PrintBuilder(ICollector coll, IHost host) {
           GroupManager line = PublishPlugin(coll.CollectorID, host.HostID);
           line?.Collector.ReResolveDnsName(host.HostID);
        }

        public void AddPciture(ICollector coll, IHost host, String newName) {
            GroupManager line = PublishPlugin(coll.CollectorID, host.HostID);
            line?.Collector.RenameHost(host.HostID, newName);
        }

        public StoreDesigner RemoveAction(GroupManager line) {
            return RemoveAction(line.Collector, line.um);
        }

        /// <summary>
        /// Builds the StoreDesigner through TgvmCollection and sets its time range from the start
        /// and end of the collector's data.
        /// </summary>
        public StoreDesigner RemoveAction(ICollector coll, IHost host) {
            StoreDesigner astn = this.TgvmCollection.SaveConfig(host, coll.CollectorID);
            IDateTimeRange dtr = astn.Collector.GetDataTemporals();
            astn.MostRecentTime = dtr.End;
            astn.OldestPossibleTime = dtr.Start;
            return astn;
        }

        /// <summary>
        /// Throws early on bad IDs. An InvalidOperationException from display.SavePlugin is turned
        /// into an error naming both IDs, for example collector "c1" and host 7 when two lines
        /// share that pair.
        /// </summary>
        public GroupManager PublishPlugin(string collId, int hid) {
            if (String.IsNullOrEmpty(collId)) {
                throw new Exception("CollectorID cannot be null or empty");
            }

            if (hid == 0) {
                throw new Exception("Host ID cannot be zero");
            }
            try {
                return display.SavePlugin(l => l.CollectorID == collId && l.um.HostID == hid);
            } catch (InvalidOperationException ioe) {
                throw new Exception("For CollectorID " + collId + " and host ID " + hid + " there are multiple lines present in the source collection", ioe);
            }
        }
        #endregion AddHostsJSON

        public override void Dispose() {
            // Cancelling first and then setting waitHandle wakes a blocked ConnectDialog, which
            // sees the cancellation and returns.
            _cancellation.Cancel();
            waitHandle.Set();
            currentSummary.TraceHopEvent -= this.TestPciture;
            currentSummary.HostNameResolved -= this.FreeComponent;
            currentSummary.SummaryChanged -= this.UpdatePartition;
            currentSummary.TargetHostChanged -= this.QuoteBuilder;
            currentSummary.SummaryRenamed -= this.CopyOutline;
            currentSummary.CollectorConfigurationChanged -= this.CloseActivity;
            // _summaryItemChanges is non-null only after ShowPane, which is when SaveConfig was
            // subscribed.
            if (_summaryItemChanges != null) {
                this.AddNode -= this.SaveConfig;
            }
            if(currentSummary != null) {
                // The summary passed to the constructor is disposed together with this instance.
                currentSummary.Dispose();
            }
            base.Dispose();
        }

        /// <summary>
        /// Applies only to all-targets summaries. Lines of closed collectors are dropped, then
        /// lines are built for running collectors not yet shown, each for its target host.
        /// </summary>
        public void ViewIcon() {
            if (this.IsAllTargets) {
                display.RebuildMenuItem(l => l.ul.CollectorStatus == CollectorStatus.Closed).ForEach(NavigateClient);
                string[] toks = sz.GetRunningCollectorsIDs();
                for(int i=0;i < toks.Length;i++) { 
                    string collId = toks[i];
                    if (!display.ViewResource(l => l.Collector.CollectorID == collId)) {
                        var coll = sz.GetCollectorByID(collId);
                        if (coll != null) {
                            GroupManager rli = EnableNode(coll, coll.TargetHost);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requests a full refresh and runs it at once on the calling thread instead of waking the
        /// loop.
        /// </summary>
        public void InsertLine() {
            bool ayx = items.TryAdd(wakeKey, null);
            OpenDeployment();
        }

        /// <summary>
        /// Requests a full refresh and wakes the loop; the refresh itself runs on the loop's
        /// thread.
        /// </summary>
        public void EnableWindow() {
            bool ayx = items.TryAdd(wakeKey, null);
            bool bxx = waitHandle.Set();
        }

        #region RouteLinesDebounce
        /// <summary>
        /// Entries are removed while the dictionary is enumerated, which ConcurrentDictionary
        /// permits. If wakeKey is found on any pass, every line is refreshed and all pending
        /// entries are cleared. For example, {wakeKey, A} refreshes all lines, and {A, B} refreshes
        /// only A and B.
        /// </summary>
        public void OpenDeployment() {
            List<GroupManager> linesToBeUpdated = new List<GroupManager>();
            foreach (KeyValuePair<string, GroupManager> hidLineKvp in items) {
                if (items.TryRemove(wakeKey, out GroupManager refDontCare)) {
                    linesToBeUpdated = display.ClearTextFile();
                    items.Clear();
                    break;
                }
                else if (items.TryRemove(hidLineKvp.Key, out GroupManager line)) {
                    linesToBeUpdated.Add(line);
                }
            }

            foreach (GroupManager line in linesToBeUpdated) {

                // The range follows the focus window on sy. Historical mode starts from
                // DateTime.MinValue so the whole history is loaded.
                DateTime oldestPossibleTime = sy.FocusLeftTime;
                DateTime mostRecentTime = sy.FocusRightTime;
                if (sy.InteractionMode == ContextCollection.QueueFactory.handlerInitialized) { 
                    // If historical, probably a full load reset (user clicked it and is waiting), so load all the way to the beginning
                    oldestPossibleTime = DateTime.MinValue;
                }

                // Asks the line's collector for stats for this single host over the chosen range,
                // with the stat definitions from ColDefs.
                var stats = line.Collector.GetTraceStatsByHostIDs(
                        new int[1] { line.um.HostID },
                        oldestPossibleTime,
                        mostRecentTime,
                        this.ColDefs.StatDefs.EditReference());


                // Stats - if a single stat, process it
                if (stats != null || line.Collector.GetStatus() != CollectorStatus.Closed) {
                    if (_cancellation.IsCancellationRequested) {
                        return;
                    }
                    if (stats != null) {
                        // Only a result with exactly one stat is applied. SetStatDefs must come
                        // first because ViewTemplate reads the hop from stat.StatDefs.
                        if (stats.Stats?.Length == 1) {
                            stats.SetStatDefs(this.ColDefs.StatDefs);
                            ViewTemplate(line, stats.Stats[0]);
                        }
                    }
                }
            }


            // After any refresh, tu is recomputed, the lines that CloneDatabase accepts are
            // reported as updated, and the current sort is reapplied.
            if (linesToBeUpdated.Any()) {
                float f = display.BuildQueue(x => x.ul.Maximum);
                if (f != this.tu) {
                    this.tu = f;
                }
                display.RebuildMenuItem(CloneDatabase).ForEach(UpdateGroup);
                ViewDeployment();
            }
        }

        /// <summary>
        /// w8r is never set, so waiting on it is a plain sleep of StatUpdateDebounceWait. Wake
        /// requests made during the sleep leave waitHandle signalled; for example, ten trace events
        /// within 50 ms lead to one OpenDeployment pass.
        /// </summary>
        private void ConnectDialog() {
            BuilderSerializer.ClearTextFile("Starting Settings loop");
            ManualResetEvent w8r = new ManualResetEvent(false);
            while (!this._cancellation.IsCancellationRequested) {
                if (StatUpdateDebounceWait.Ticks > 0) {
                    if (!sy.InstantTraceGraphHostUpdates) { // if instant, the graphs get updated at data receive, immediately
                        w8r.WaitOne(StatUpdateDebounceWait);
                    }
                }
                waitHandle.WaitOne();
                if (this._cancellation.IsCancellationRequested) {
                    return;
                }
                OpenDeployment();
            }
        }
        #endregion RouteLinesDebounce

        /// <summary>
        /// Does nothing when AddNode has no subscribers; otherwise reports the line as HostUpdated.
        /// </summary>
        private void BuildStore(GroupManager line) {
            if (AddNode == null) return;
            this.AddNode(new DockingPaneHelper { TargetItem = line, Change = SummaryChangeType.HostUpdated });
        }

        /// <summary>
        /// The hop comes from the stat's definitions, or 0 without a stat. The host display part
        /// refreshes when um is set, the stats refresh when a stat is given, and a change event is
        /// raised only if either reported a change.
        /// </summary>
        public void ViewTemplate(GroupManager line, IRouteHostStat stat) {
            bool changedStats = false;
            bool changedUI = false;
            ClientLayout rli = line.ul;
                UInt16 propagatedHop = stat?.StatDefs?.HostHopNumber[stat, 0] ?? 0;
                if (line.um != null) {
                    changedUI = rli.ClearTextFile(propagatedHop, line.uo, line.um);
                }
                if (stat != null) {
                    changedStats = rli.ClearBookmark(stat);
                    rli.Hop = propagatedHop;
                }
            // Send event to queue for GUI
            if (changedStats || changedUI) BuildStore(line);
        }

        #region DoSortIfnecessary
        /// <summary>
        /// Reapplies the last sort after a refresh; with no sort chosen, nothing happens.
        /// </summary>
        public void ViewDeployment() {
            if (CurrentSort != null)
                GenerateFile(CurrentSort, CurrentSortAscending);
        }

        /// <summary>
        /// The comparer chain starts with title, then adds the Hop, Host and HostIP definitions
        /// unless a lookup returns title itself, and ends with ActionLoader. For example, sorting
        /// by Hop gives title, Host, HostIP, ActionLoader.
        /// </summary>
        public void GenerateFile(ControlDictionary title, Boolean ascending) {
            if (title.IDNumber != null) {
                this.CurrentSort = new ToolboxToken();
            }
            else {
                this.CurrentSort = title;
            }
            CurrentSortAscending = ascending;

            if (this.CurrentSort != null) {
                String[] namesToSortBy = new String[3] { "Hop", "Host", "HostIP" };
                var stdc = new List<IComparer<ClientLayout>>() { title };
                foreach (var name in namesToSortBy) {
                    var sdef = this.ColDefs.IncreaseTextFile(name);
                    if (sdef != null && title != sdef) {
                        stdc.Add(sdef);
                    }
                }
                stdc.Add(new ActionLoader());
                
                if (display.AddCondition(new PcitureStack(stdc, ascending))) {
                    EditReference?.Invoke(this);
                }
            }
        }
        #endregion DoSortIfnecessary              

        #region Event callbacks
        /// <summary>
        /// Runs on the dispatcher. It drains every queued change, calls statUpdateDelegate once,
        /// and then clears the pending flag.
        /// </summary>
        private void AttachStub() {
            while (_summaryItemChanges.Any()) {
                DockingPaneHelper change;
                if (_summaryItemChanges.TryDequeue(out change)) {
                    QueueHandler(change);
                }
            }
            statUpdateDelegate();

            Interlocked.CompareExchange(ref _summaryItemChangeTasksPending, 0, 1);

            // If the collection is not empty, then there are "SaveConfig" events which occured after we finished our work load, but before we stopped
            // scheduling work for us.  So, send a No-Change event to run again and clear out any remaining SaveConfig events.
            if (_summaryItemChanges.Any()) {
                this.SaveConfig(null);
            }
        }

        /// <summary>
        /// Drops the line without closing its collector.
        /// </summary>
        private void NavigateClient(GroupManager line) {
            this.PrintReference(line, false);
        }

        /// <summary>
        /// Used by OpenDeployment to choose which lines to report after tu has been recomputed.
        /// </summary>
        private bool CloneDatabase(GroupManager line) {
            return line.ul.OpenSelection(tu);
        }

        /// <summary>
        /// Wraps BuildStore so it can be passed to List.ForEach.
        /// </summary>
        private void UpdateGroup(GroupManager line) {
            BuildStore(line);
        }
        #endregion Event callbacks
    }
}
