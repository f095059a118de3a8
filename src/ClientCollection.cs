/*
 * Keeps one host's latency graph state: the visible time window, a locked store of data buckets
 * keyed by tick, and the events that report changes. Any change to the view raises ClearOutline,
 * which AttachCondition turns into a signal on an auto-reset event. A background task started by
 * DetachCommand waits on that signal, snapshots the view in EnablePlugin, and has BatchBuildPane
 * fetch buckets from the collector and merge them into the store. CheckActivator resamples the
 * store into PlotPointCount + 2 display points and adjusts MaxLatency, which GenerateConfig then
 * turns into gridlines. DeleteDevice must run before most members, and Dispose undoes its
 * subscriptions and ends the refresh loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Utils;

namespace IxdaRex
{
    /// <summary>
    /// Ties one collector to one host. The store, the reusable display array and the refresh signal
    /// are shared between the refresh task and callers on other threads.
    /// </summary>
    public class ClientCollection : IDisposable
    {
        /// <summary>
        /// Last PreferredName seen by SplitClient, so that TestDirectory fires only when the name
        /// actually changes.
        /// </summary>
        private string fullName = String.Empty;
        private int hopNumber_;

        private TimeSpan viewPeriod_;
        private DateTime viewRightTime_;
        private DateTime oldestPossibleTime_;
        private DateTime mostRecentTime_;
        private float maxLatency_;
        /// <summary>
        /// Reused across CheckActivator calls and reallocated only when its length no longer
        /// matches PlotPointCount + 2. Callers receive this same array, so its contents change on
        /// the next call.
        /// </summary>
        private DriveLoader[] graphListRaw = null;
        /// <summary>
        /// Makes DetachCommand start at most one refresh task per instance. It is never reset, so a
        /// loop that has ended is not restarted.
        /// </summary>
        private bool refreshThreadStarted = false;
        /// <summary>
        /// Stays -1 until a positive count is assigned. QuoteLine does nothing while it is not
        /// positive.
        /// </summary>
        private int plotPointCount_ = -1;
        private ICollector collector_;
        private IHostEvents hostEvents;
        /// <summary>
        /// Snapshot of the view that was last actually loaded. QuoteLine compares it with the next
        /// snapshot to skip loads that would change nothing.
        /// </summary>
        private FileInvoker lastDisplay = new FileInvoker();
        /// <summary>
        /// Created signalled, so the refresh loop performs one load as soon as it starts. Several
        /// Set calls made before the loop wakes collapse into a single wake.
        /// </summary>
        private AutoResetEvent displayRefreshEvent = new AutoResetEvent(true);
        /// <summary>
        /// Cancelled by Dispose and checked by the refresh loop after every wake.
        /// </summary>
        private CancellationTokenSource thirdCancelSource = new CancellationTokenSource();
        private StreamEditor startInterest;
        /// <summary>
        /// Both caches start as NaN, and NaN never compares equal, so the first GenerateConfig call
        /// always computes gridlines.
        /// </summary>
        private float maxLatencyLast = float.NaN;
        private double latencyRangeLast = double.NaN;

        /// <summary>
        /// Optional override read by AddOptions. When it is null, MaxLatency is used instead.
        /// </summary>
        public AssistantStack addMaxLatencyFunc;

        public ResourceList TickMarks { get; private set; }
        public event OutlineLayout ReduceMethod;
        /// <summary>
        /// Raised with true when BatchBuildPane starts a load and with false when it finishes while
        /// the collector is still open.
        /// </summary>
        public event AddinCollection UncheckGroup;
        public event Action UpdateMemory;
        public event BitmapTable LoadPackage;
        /// <summary>
        /// Raised whenever the view window, period or point count changes, and by GenerateFile.
        /// DeleteDevice subscribes AttachCondition here, so every raise also requests a refresh.
        /// </summary>
        public event ConnectionFactory ClearOutline;
        public event DatabaseLoader ClearTemplate;
        public PaneToken InvokeOnMainThread { get; set; }
        public PathContext GraphTemporals { get; private set; }

        /// <summary>
        /// Shared bucket store. Every read or write of keywordsList in this class happens under
        /// lock(keywordsList). The pruning and lookup code treats its keys as ascending ticks.
        /// </summary>
        private PackageDictionary dataPoints = new PackageDictionary();
        /// <summary>
        /// Starts true so the first comment lookup loads from the collector. The Collector setter
        /// and JoinSymbol set it again to mark the cache stale.
        /// </summary>
        private bool treeListUpdated = true;
        private IList<IComment> treeListCache = new List<IComment>();
        public event PathResolver IncreaseActivity;
        public event EventHandler<ushort> UnregisterView;
        public event Action HidePage;
        public ICollector Collector
        {
            get
            {
                return collector_;
            }
            set
            {
                collector_ = value;
                // A new collector may hold different comments, so the cached list is marked for
                // reload.
                treeListUpdated = true;
            }
        }
        public IHost Host { get; private set; }
        public string Key { get; private set; }
        public LicenseStatusMode EffectiveMode { get; private set; }
        public event ProjectLayout TestDirectory;
        public event Action<ClientCollection> LoadBitmap;
        public bool IsTracing
        {
            get
            {
                return (Collector.GetStatus() == CollectorStatus.Running);
            }
        }
        public string MostUsefulName
        {
            get
            {
                // Uses PreferredName when a host exists, has a preferred name, and its HostName
                // differs from TreeContext.notSuggestionCheck. Otherwise it returns
                // hostsNotSelectedMessage when there is no host or EmulatorType.ReduceMethod
                // accepts the address, and EmulatorType.ClearTemplate of the address in all other
                // cases.
                return (Host != null && Host.PreferredName != null && !String.Equals(Host.HostName, TreeContext.notSuggestionCheck)) ? Host.PreferredName : ((Host == null || EmulatorType.ReduceMethod(Host.IPAddress)) ? TreeContext.hostsNotSelectedMessage : EmulatorType.ClearTemplate(Host.IPAddress));
            }
        }
        public int HopNumber
        {
            get
            {
                return hopNumber_;
            }
            set
            {
                // Both events fire only on a real change. UnregisterView receives the new value as
                // a ushort.
                if (value != hopNumber_)
                {
                    hopNumber_ = value;
                    UnregisterView?.Invoke(this, (ushort)HopNumber);
                    TestDirectory?.Invoke(HopNumber, Host);
                }
            }
        }
        public Func<bool> IsJitterEnabled { get; set; }

        public bool JitterEnabled
        {
            get
            {
                // Reads the delegate into a local once, so a concurrent reassignment to null
                // between the check and the call cannot throw.
                Func<bool> getJitterEnabledFunc = IsJitterEnabled;
                return (getJitterEnabledFunc != null) ? getJitterEnabledFunc() : false;
            }
        }
        /// <summary>
        /// Called from ExtractAssembly when the host's name changes. It forwards the change only if
        /// PreferredName differs from the last value seen.
        /// </summary>
        public void SplitClient()
        {
            if (!String.Equals(Host.PreferredName, fullName))
            {
                fullName = Host.PreferredName;
                TestDirectory?.Invoke(HopNumber, Host);
            }
        }
        public TimeSpan ViewPeriod
        {
            get
            {
                return viewPeriod_;
            }
            set
            {
                if (value != viewPeriod_)
                {
                    viewPeriod_ = value;
                    // Raised with the ViewRightTime property, which can be the current time, while
                    // the ViewRightTime setter below passes the stored fields.
                    ClearOutline?.Invoke(this, ViewRightTime, ViewPeriod);
                }
            }
        }
        public DateTime ViewRightTime
        {
            get
            {
                // A zero-tick right edge means the view has not been placed, so the window follows
                // the current UTC time and moves on every read.
                return (viewRightTime_.Ticks > 0) ? viewRightTime_ : DateTime.UtcNow;
            }
            set
            {
                if (viewRightTime_ != value)
                {
                    viewRightTime_ = value;
                    ClearOutline?.Invoke(this, viewRightTime_, viewPeriod_);
                }
            }
        }
        public string GraphTimeLabel
        {
            get
            {
                // If either graph edge is still DateTime.MinValue or MaxValue, only the period
                // text is shown.
                if (GraphTemporals.TimeGraphLeftTime == DateTime.MinValue || GraphTemporals.TimeGraphLeftTime == DateTime.MaxValue || GraphTemporals.TimeGraphRightTime == DateTime.MinValue || GraphTemporals.TimeGraphRightTime == DateTime.MaxValue)
                {
                    return ViewPeriod.ToDisplayString();
                }
                else
                {
                    DateTime leftTime = GraphTemporals.TimeGraphLeftTime.ToLocalTime();
                    DateTime rightTime = GraphTemporals.TimeGraphRightTime.ToLocalTime();
                    // For example, with a left edge at 10:00 and a right edge at 10:45 the span is
                    // 45 minutes, which is under one hour, so both labels show time only. The
                    // second argument of each LoadPackage call is true when that edge lies within
                    // the last day.
                    bool showTimeOnly = (rightTime - leftTime < TimeSpan.FromHours(1));
                    string leftTimeLabel = (string)(ResourceList.LoadPackage(leftTime, (DateTime.Now - leftTime) < TimeSpan.FromDays(1), showTimeOnly));
                    string rightTimeLabel = (string)(ResourceList.LoadPackage(rightTime, (DateTime.Now - rightTime) < TimeSpan.FromDays(1), showTimeOnly));
                    return String.Format(TreeContext.tracerouteSendLabel, ViewPeriod.ToDisplayString(), leftTimeLabel, rightTimeLabel);
                }
            }
        }
        /// <summary>
        /// Clamps a proposed right edge. The left edge may reach back at most 20% of a period
        /// before OldestPossibleTime, and the right edge may not pass MostRecentTime.
        /// </summary>
        public DateTime ReducePlugin(DateTime peekPointTime)
        {
            DateTime viewLeftTime = peekPointTime.Subtract(ViewPeriod);
            long margin = (long)(ViewPeriod.Ticks * 0.2f);
            DateTime oldestPossibleTimeWithMargin = OldestPossibleTime.AddTicks(-margin);
            if (viewLeftTime < oldestPossibleTimeWithMargin)
            {
                // With a 10-minute period the margin is 2 minutes. If the oldest time is 12:00 and
                // the peek is 12:05, the left edge 11:55 is earlier than 11:58, so the peek moves
                // to 12:08.
                peekPointTime = oldestPossibleTimeWithMargin + ViewPeriod;
            }
            if (peekPointTime > MostRecentTime)
            {
                // A MostRecentTime of MinValue means nothing has been recorded yet, and no upper
                // clamp is applied.
                if (MostRecentTime > DateTime.MinValue)
                {
                    peekPointTime = MostRecentTime;
                }
            }
            return peekPointTime;
        }
        /// <summary>
        /// Leaves the versionLength mode that FindTemplate sets, turns live scrolling on, and snaps
        /// the right edge to the newest data.
        /// </summary>
        public void IncreaseAddin()
        {
            if (GraphTemporals.InteractionMode == PathContext.AssemblyList.versionLength)
            {
                GraphTemporals.InteractionMode = PathContext.AssemblyList.userData;
            }
            GraphTemporals.IsLiveScrolling = true;
            DisconnectLine();
        }
        public void DisconnectLine()
        {
            // Goes through the setter, so ClearOutline fires only if the edge actually moves.
            ViewRightTime = MostRecentTime;
        }
        /// <summary>
        /// Raises ClearOutline even when nothing in the view changed. JoinSymbol uses this to force
        /// a redraw after the comments change.
        /// </summary>
        public void GenerateFile()
        {
            ClearOutline?.Invoke(this, viewRightTime_, viewPeriod_);
        }
        public DateTime ViewLeftTime
        {
            get
            {
                // The left edge is always derived from the right edge minus the period and is
                // never stored.
                return (ViewRightTime != DateTime.MinValue) ? ViewRightTime.Subtract(ViewPeriod) : DateTime.MinValue;
            }
        }
        public DateTime OldestPossibleTime
        {
            get
            {
                return oldestPossibleTime_;
            }
            set
            {
                // Unlike MostRecentTime, this setter raises no event, so ReducePlugin only sees
                // the new bound the next time it runs.
                oldestPossibleTime_ = value;
            }
        }
        public DateTime MostRecentTime
        {
            get
            {
                return mostRecentTime_;
            }
            set
            {
                if (value != mostRecentTime_)
                {
                    mostRecentTime_ = value;
                    // Subscribers receive the new value only when it actually changes.
                    IncreaseActivity?.Invoke(value);
                }
            }
        }

        public int PlotPointCount
        {
            get
            {
                return plotPointCount_;
            }
            set
            {
                // Zero and negative values are ignored, so once a positive count has been set,
                // TicksPerPoint never divides by zero.
                if (value > 0 && plotPointCount_ != value)
                {
                    plotPointCount_ = value;
                    ClearOutline?.Invoke(this, ViewRightTime, ViewPeriod);
                }
            }
        }
        public double CleanFile(DateTime time)
        {
            // A view of zero width returns 0 instead of dividing by zero.
            if (ViewRightTime == ViewLeftTime)
            {
                return 0;
            }
            // Gives the fractional point position of a time. For a view from 12:00 to 12:10 with
            // 300 points, 12:05 maps to 300 s / 600 s × 300 = 150. Times outside the view give
            // values below 0 or above PlotPointCount.
            return (time - ViewLeftTime).TotalSeconds / (ViewRightTime - ViewLeftTime).TotalSeconds * PlotPointCount;
        }
        public long TicksPerPoint
        {
            get
            {
                // Integer division drops the remainder. For example, 10 minutes (6,000,000,000
                // ticks) over 300 points gives 20,000,000 ticks, which is 2 s per point.
                return ViewPeriod.Ticks / PlotPointCount;
            }
        }
        public float AddOptions()
        {
            // Reads the delegate into a local so a concurrent reset to null cannot throw between
            // the test and the call.
            AssistantStack addMaxLatencyFunc_User = addMaxLatencyFunc;
            return (addMaxLatencyFunc_User != null) ? addMaxLatencyFunc_User(this) : MaxLatency;
        }

        public void SearchSelection()
        {
            // Passes the backing field to ClearTemplate subscribers. The MaxLatency setter calls
            // this after every accepted change.
            DatabaseLoader selectMaxLatencyFunc_User = ClearTemplate;
            if (selectMaxLatencyFunc_User != null)
            {
                selectMaxLatencyFunc_User(maxLatency_);
            }
        }

        public float MaxLatency
        {
            get
            {
                return maxLatency_;
            }
            set
            {
                // Zero and unchanged values are ignored, so an empty view never resets the scale
                // to zero. DeleteDevice writes -1 straight to the field without firing this event.
                if (maxLatency_ != value && value != 0)
                {
                    maxLatency_ = value;
                    SearchSelection();
                }
            }
        }
        private bool isHighlighted_ = false;
        public bool IsHighlighted
        {
            get
            {
                return isHighlighted_;
            }
            set
            {
                // OrderIcon fires only when the highlight state actually flips.
                if (isHighlighted_ != value)
                {
                    isHighlighted_ = value;
                    OrderIcon?.Invoke(this);
                }
            }
        }
        public event Action<ClientCollection> OrderIcon;
        public static string BatchBuildDirectory(string collectorId, int hostId)
        {
            // Builds the lookup key from both ids. For example, collector "C1" and host 7 give
            // "C1, 7".
            return String.Concat(collectorId, ", ", hostId);
        }
        private void ExtractAssembly(IHostNameResolutionArgs e)
        {
            // The name change is applied only while the collector still knows the host.
            if (Collector.GetHost(e.HostID) != null)
            {
                SplitClient();
            }
        }
        /// <summary>
        /// Must run before the view, data or comment members are used, because it sets Collector,
        /// Host, GraphTemporals and TickMarks. Collector is assigned first because GetHostEvents is
        /// called on it. Fields are written directly, so no change events fire during setup.
        /// maxLatency_ starts at -1 so that the first positive scale computed by CheckActivator is
        /// larger and gets applied. When the graph has no trace bounds, both bounds fall back to
        /// ViewRightTime, which can be the current time.
        /// </summary>
        public void DeleteDevice(ICollector collector, IHost host, IxdaRex.ProcessSet parent, PathContext temporalStart, LicenseStatusMode effectiveMode)
        {
            this.Collector = collector;
            hostEvents = Collector.GetHostEvents(host.HostID);
            hostEvents.HostNameChanged += ExtractAssembly;
            this.Collector.CommentsChanged += JoinSymbol;
            EffectiveMode = effectiveMode;
            TickMarks = new ResourceList(this, parent);
            GraphTemporals = temporalStart;
            viewRightTime_ = GraphTemporals.TimeGraphRightTime;
            viewPeriod_ = GraphTemporals.TimeGraphPeriod;
            Key = BatchBuildDirectory(collector.CollectorID, host.HostID);
            Host = host;
            maxLatency_ = -1;
            oldestPossibleTime_ = (GraphTemporals.OldestTrace == DateTime.MinValue ? ViewRightTime : GraphTemporals.OldestTrace);
            mostRecentTime_ = (GraphTemporals.MostRecentTrace != DateTime.MinValue ? GraphTemporals.MostRecentTrace : ViewRightTime);
            // Subscribed last, so every later ClearOutline raise schedules a refresh through
            // OrderWindow.
            ClearOutline += AttachCondition;
        }
        /// <summary>
        /// The arguments are ignored. Any view change just requests a refresh.
        /// </summary>
        private void AttachCondition(ClientCollection sender, DateTime ViewRightTime, TimeSpan ViewPeriod)
        {
            OrderWindow();
        }
        public void DetachCommand()
        {
            if (!refreshThreadStarted)
            {
                refreshThreadStarted = true;
                // LongRunning asks the scheduler for a dedicated thread, because Order blocks on
                // the event for the lifetime of the instance. The task reference is not kept.
                var refreshThread = Task.Factory.StartNew(Order, TaskCreationOptions.LongRunning);
            }
        }
        /// <summary>
        /// A comment change marks the cache stale and forces ClearOutline, so the view both redraws
        /// and reloads.
        /// </summary>
        private void JoinSymbol(ICommentChangeArgs e)
        {
            treeListUpdated = true;
            GenerateFile();
        }
        public void TestActivity()
        {
            var actTestsAdd_User = LoadBitmap;
            actTestsAdd_User?.Invoke(this);
        }
        public void QuoteMenu()
        {
            HidePage?.Invoke();
        }
        public void OrderWindow()
        {
            // Wakes the refresh loop. Calls made while a load is running leave the event set, so
            // one more load follows.
            displayRefreshEvent.Set();
        }
        /// <summary>
        /// Runs under the store lock so that the bucket bounds and the view values are read
        /// together. It returns dataPoints.UncheckGroup's selection of the tick range to load,
        /// together with a FileInvoker snapshot of the view that BatchBuildPane works from.
        /// </summary>
        private Tuple<AddinFactory, FileInvoker> EnablePlugin()
        {
            lock (dataPoints.keywordsList)
            {
                // Copy current state and release lock.
                var nextDisplay = new FileInvoker
                {
                    OldestContained = dataPoints.OldestContained,
                    NewestContained = dataPoints.NewestContained,
                    ViewLeftTicks = ViewLeftTime.Ticks,
                    ViewRightTicks = ViewRightTime.Ticks,
                    TicksPerPoint = TicksPerPoint,
                    OldestPossibleTicks = OldestPossibleTime.Ticks,
                    MostRecentTicks = MostRecentTime.Ticks,
                    PlotPointCount = PlotPointCount,
                    ViewPeriod = ViewPeriod,
                    JitterEnabled = JitterEnabled
                };
                return Tuple.Create(dataPoints.UncheckGroup(ViewPeriod, PlotPointCount, JitterEnabled, ViewLeftTime, ViewRightTime, OldestPossibleTime,
                    MostRecentTime, TicksPerPoint), nextDisplay);
            }
        }
        private Tuple<AddinFactory, FileInvoker> SaveStore()
        {
            // Runs EnablePlugin through BuildSolution with a 6-second limit. QuoteLine treats a
            // TimeoutException from this call as a timeout.
            return this.BuildSolution(EnablePlugin, TimeSpan.FromSeconds(6));
        }
        /// <summary>
        /// Produces one load pass. With throwIfTimedOut false, a timeout simply skips the pass.
        /// With it true, the timeout is not rethrown: the store is cleared and the whole view is
        /// reloaded.
        /// </summary>
        public void QuoteLine(bool throwIfTimedOut)
        {
            if (PlotPointCount <= 0)
            {
                return;
            }
            var tup = (Tuple<AddinFactory, FileInvoker>)null;
            try
            {
                tup = SaveStore();
            }
            catch (TimeoutException)
            {
                if (!throwIfTimedOut)
                {
                    return;
                }
            }
            if (tup != null)
            {
                var selection = tup.Item1;
                var nextDisplay = tup.Item2;
                // Loads only when the selection is not empty by its own UncheckGroup test, has
                // Start before End, and the snapshot differs from the last one loaded. Only after
                // a load is the new snapshot stored as lastDisplay.
                if (!selection.UncheckGroup() && selection.Start < selection.End && lastDisplay.ReduceMethod(nextDisplay))
                {
                    BatchBuildPane(selection, nextDisplay);
                    lastDisplay = nextDisplay;
                }
            } else if (tup == null && throwIfTimedOut){
                 // Monitor locks are re-entrant, so the nested lock inside EnablePlugin succeeds
                 // on the same thread. Clearing and re-snapshotting together gives BatchBuildPane
                 // an empty store and a fresh view to fill.
                 lock (dataPoints.keywordsList)
                 {
                    dataPoints.ReduceMethod();
                    tup = EnablePlugin();
                }
                BatchBuildPane(tup.Item1, tup.Item2);
                lastDisplay = tup.Item2;
            }
        }
        /// <summary>
        /// Refresh loop run by the task from DetachCommand. Each wake performs one QuoteLine(false)
        /// pass.
        /// </summary>
        private void Order()
        {
            ImageConverter.ReduceMethod("Refresh thread started.");
            try
            {
                while (true)
                {
                    // Dispose cancels the token and then sets the event, so a blocked wait returns
                    // and the loop exits. The loop also exits once the collector reports Closed.
                    if (!displayRefreshEvent.WaitOne() || thirdCancelSource.IsCancellationRequested || Collector.GetStatus() == CollectorStatus.Closed)
                    {
                        return;
                    }

                    QuoteLine(false);
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
            {
                // Any other exception goes to ReduceMethod subscribers and ends the loop.
                // refreshThreadStarted stays true, so DetachCommand does not start it again.
                if (ReduceMethod != null)
                {
                    ReduceMethod(exception);
                }
            }
        }
        /// <summary>
        /// Fetches buckets for the selected range and merges them into the store. Fields of
        /// nextDisplay are updated in place, so the caller stores the post-load state as
        /// lastDisplay.
        /// </summary>
        private void BatchBuildPane(AddinFactory selection, FileInvoker nextDisplay)
        {
            var loadingStarting = UncheckGroup;
            loadingStarting?.Invoke(true);
            var start = new DateTime(selection.Start);
            var end = new DateTime(selection.End);
            // The buffer extends five periods on each side of the view. For a 10-minute view from
            // 12:00 to 12:10, that is 11:10 to 13:00.
            long loadPadding = nextDisplay.ViewPeriod.Ticks * 5;
            long bufferLeftTicks = nextDisplay.ViewLeftTicks - loadPadding;
            long bufferRightTicks = nextDisplay.ViewRightTicks + loadPadding;
            if (Collector.GetStatus() == CollectorStatus.Closed)
            {
                return;
            }
            bool loadAll = false;
            if (start.Ticks < bufferLeftTicks || end.Ticks > bufferRightTicks)
            { // not within buffer zone
                loadAll = true;
                // A range that falls outside the buffer is replaced with the view widened by a
                // third of its width on each side, trimmed to a whole number of points. With a 600
                // s width and a 3 s step, 200 s becomes 198 s.
                long prev = (nextDisplay.ViewRightTicks - nextDisplay.ViewLeftTicks) / 3;
                prev -= prev % nextDisplay.TicksPerPoint;
                start = new DateTime(nextDisplay.ViewLeftTicks - prev);
                end = new DateTime(nextDisplay.ViewRightTicks + prev);
                // The contained bounds are reset because the store is about to be cleared.
                nextDisplay.NewestContained = Int64.MinValue; nextDisplay.OldestContained = Int64.MinValue;
            }
            // The collector is queried before the lock is taken, so readers of the store are not
            // blocked during the fetch.
            var newBuckets = Collector.GetDataPointBuckets(Host.HostID, start, end, nextDisplay.TicksPerPoint, nextDisplay.JitterEnabled);
            lock (dataPoints.keywordsList)
            {
                // Buckets made at a different point count, period or jitter setting have different
                // spacing or content, so the store is cleared instead of merged.
                if (loadAll || dataPoints.PlotPointCount != nextDisplay.PlotPointCount || dataPoints.ViewPeriod != nextDisplay.ViewPeriod
                   || dataPoints.JitterEnabled != nextDisplay.JitterEnabled)
                {
                    dataPoints.ReduceMethod();
                }
                else
                { // Remove out of range data from left then right end
                    int pruneFront = 0;
                    int pruneEnd = 0;
                    // The bucket that FunctionType.UpdateMemory picks from those at or before the
                    // left buffer edge is kept. Front removal stops when it reaches that bucket.
                    var lastBucket = FunctionType.UpdateMemory(dataPoints.keywordsList.Where(kvp => kvp.Key <= bufferLeftTicks), kvp => kvp.Key);
                    while (dataPoints.keywordsList.Count > 0 && dataPoints.keywordsList.Keys[0] < bufferLeftTicks)
                    {
                        if (dataPoints.keywordsList.Keys[0] != lastBucket.Key)
                        {
                            dataPoints.keywordsList.RemoveAt(0); ++pruneFront;
                        }
                        else { break; }
                    }
                    // Everything newer than the right buffer edge is dropped.
                    while (dataPoints.keywordsList.Count > 0 && dataPoints.keywordsList.Keys[dataPoints.keywordsList.Count - 1] > bufferRightTicks)
                    {
                        dataPoints.keywordsList.RemoveAt(dataPoints.keywordsList.Count - 1); ++pruneEnd;
                    }
                }
                if (newBuckets != null)
                {
                    foreach (var b in newBuckets.Points)
                    {
                        // UnitNumber counts whole steps back from the end of the range. With an
                        // end of 12:10, a 2 s step and UnitNumber 3, the bucket lands at 12:09:54.
                        // The indexer overwrites an existing key, so reloaded buckets replace old
                        // ones.
                        long period = nextDisplay.TicksPerPoint * b.UnitNumber;
                        DateTime time = end.Subtract(TimeSpan.FromTicks(period));
                        dataPoints.keywordsList[time.Ticks] = b;
                    }
                }
                // Records the bounds and settings the store now reflects. These are compared
                // against the next snapshot at the clear test above and in QuoteLine.
                nextDisplay.OldestContained = dataPoints.keywordsList.Count == 0 ? Int64.MinValue : dataPoints.keywordsList.Keys[0];
                nextDisplay.NewestContained = dataPoints.keywordsList.Count == 0 ? Int64.MinValue : dataPoints.keywordsList.Keys[dataPoints.keywordsList.Count - 1];
                dataPoints.JitterEnabled = nextDisplay.JitterEnabled;
                dataPoints.PlotPointCount = nextDisplay.PlotPointCount;
                dataPoints.ViewPeriod = nextDisplay.ViewPeriod;
            }
            // Completion events are skipped if the collector closed during the load.
            if (Collector.GetStatus() != CollectorStatus.Closed)
            {
                UncheckGroup?.Invoke(false);
                LoadPackage?.Invoke(Host.HostID);
            }
        }

        /// <summary>
        /// Resamples the store into PlotPointCount + 2 display points ordered by time, where index
        /// 0 is the earliest. Along the way it computes connector values and may raise or lower
        /// MaxLatency. The returned array is the shared graphListRaw.
        /// </summary>
        public DriveLoader[] CheckActivator()
        {
            float maxLatency = 0;
            DriveLoader[] result;
            lock (dataPoints.keywordsList)
            {
                if (ViewRightTime == DateTime.MinValue || dataPoints.keywordsList.Count == 0)
                {
                    result = new DriveLoader[0];
                }
                else
                {
                    // Entries 0 and PlotPointCount + 1 lie just outside the view, so lines can run
                    // to the edges.
                    var numBuckets = PlotPointCount + 2; // One off-screen bucket each for line-to-left, and line-to-right.
                    var numEncodeableBuckets = PlotPointCount;
                    if (graphListRaw == null || graphListRaw.Length != numBuckets)
                    {
                        graphListRaw = new DriveLoader[numBuckets];
                    }
                    // Entries are created once and then reset with ReduceMethod on later calls, so
                    // no stale values from the previous pass remain.
                    for (int i = 0; i < graphListRaw.Length; ++i)
                    {
                        var pointGraphData = graphListRaw[i];
                        if (pointGraphData == null)
                        {
                            pointGraphData = new DriveLoader();
                            graphListRaw[i] = pointGraphData;
                        }
                        else
                        {
                            pointGraphData.ReduceMethod();
                        }
                    }
                    long ticksPerPoint = TicksPerPoint;
                    if (dataPoints.keywordsList.Keys.Count == 0)
                    {
                        return graphListRaw;
                    }
                    // Starts from the bucket nearest the time of the last display entry. A
                    // negative search result is treated as the complement of an insertion index
                    // and clamped to the last valid index.
                    long nowTicks = RegisterOutline(numBuckets - 1, ticksPerPoint);
                    var srcIndex = TemplateDictionary.UncheckGroup(dataPoints.keywordsList.Keys, nowTicks);
                    if (srcIndex < 0)
                    {
                        srcIndex = ~srcIndex;
                        if (srcIndex == dataPoints.keywordsList.Keys.Count)
                        {
                            --srcIndex;
                        }
                    }

                    long nextTicks = dataPoints.keywordsList.Keys[srcIndex];
                    var nextData = dataPoints.keywordsList.Values[srcIndex];
                    int fillIndex = -1; // >-1 means next-fill is active
                    // Walks the display entries from right to left. For each one, srcIndex moves
                    // left while the previous key is at or after the entry's time, so nextData is
                    // the earliest bucket that ends at or after that time.
                    for (int desIndex = numBuckets - 1; desIndex >= 0; --desIndex)
                    {
                        var pointGraphData = graphListRaw[desIndex];
                        long time = RegisterOutline(desIndex, ticksPerPoint);
                        while (srcIndex > 0 && dataPoints.keywordsList.Keys[srcIndex - 1] >= time)
                        {
                            --srcIndex;
                            nextData = dataPoints.keywordsList.Values[srcIndex];
                            nextTicks = dataPoints.keywordsList.Keys[srcIndex];
                        }
                        // An entry gets data only if some bucket key is at or after its time, so
                        // entries to the right of the newest bucket stay empty.
                        if (nextTicks >= time)
                        {
                            // Endpoint, next-fill
                            if (fillIndex > -1 && fillIndex != srcIndex && desIndex < numBuckets - 1)
                            {
                                graphListRaw[desIndex + 1].HasNotParticipating = true;
                                fillIndex = -1;
                            }
                            // The entry lies before the span the bucket covers (key minus Period).
                            // It takes the bucket's first sample, is marked not participating for
                            // a start-trace bucket, or ends the walk when no earlier bucket
                            // exists.
                            if (time < (nextTicks - nextData.Period))
                            {
                                if (srcIndex == 0)
                                {
                                    break; // earliest point already passed
                                }
                                else if (nextData.IsStartTrace)
                                {
                                    pointGraphData.HasNotParticipating = true;
                                }
                                else
                                {
                                    pointGraphData.AverageLatency = nextData.FirstLatency;
                                    pointGraphData.Jitter = nextData.Jitter;
                                    pointGraphData.LatencyCount = 1;
                                    pointGraphData.LostPacketCount = (short)(NetworkSet.UncheckGroup(nextData.FirstLatency) ? 1 : 0);
                                    pointGraphData.HasNotParticipating = nextData.FirstIsNotParticipating;
                                }
                                fillIndex = -1; // Next-fill off
                            }
                            else
                            {
                                // The entry lies inside the bucket's span, so the aggregates are
                                // copied. A start-trace bucket turns next-fill on with its index.
                                pointGraphData.AverageLatency = nextData.AverageLatency;
                                pointGraphData.Jitter = nextData.Jitter;
                                pointGraphData.LatencyCount = nextData.LatencyCount;
                                pointGraphData.LostPacketCount = nextData.LostPacketCount;
                                pointGraphData.HasNotParticipating = nextData.HasNotParticipating;
                                fillIndex = nextData.IsStartTrace ? srcIndex : -1; // Next-fill on/off
                            }
                            pointGraphData.LatencyMinimum = nextData.LatencyMinimum;
                            pointGraphData.LatencyMaximum = nextData.LatencyMaximum;
                            pointGraphData.Jitter = nextData.Jitter;
                            pointGraphData.BucketNumber = desIndex;
                            pointGraphData.keywordsList = true;
                            if (pointGraphData.AverageLatency > maxLatency)
                            {
                                maxLatency = pointGraphData.AverageLatency;
                            }
                        }
                    }
                    // Connectors compare each entry that has data with its neighbours at i-1 and
                    // i+1. When the entry is higher than a non-negative neighbour, the connector
                    // takes the lower neighbour value. The i+1 side replaces an existing connector
                    // only if it is lower or the connector is NaN.
                    for (int i = 0; i < graphListRaw.Length; ++i)
                    {
                        var data = graphListRaw[i];
                        if (data.HasData)
                        {
                            var prevData = (i + 1) < graphListRaw.Length ? graphListRaw[i + 1] : null;
                            var nextPoint = i > 0 ? graphListRaw[i - 1] : null;
                            if (nextPoint != null)
                            {
                                if (data.AverageLatency > nextPoint.AverageLatency)
                                {
                                    if (nextPoint.AverageLatency >= 0)
                                    {
                                        data.AverageLatencyConnector = nextPoint.AverageLatency;
                                    }
                                }
                                if (data.Jitter > nextPoint.Jitter && nextPoint.Jitter >= 0)
                                {
                                    data.JitterConnector = nextPoint.Jitter;
                                }
                            }
                            if (prevData != null)
                            {
                                if (data.AverageLatency > prevData.AverageLatency)
                                {
                                    if (prevData.AverageLatency >= 0)
                                    {
                                        if (float.IsNaN(data.AverageLatencyConnector) || prevData.AverageLatency < data.AverageLatencyConnector)
                                        {
                                            data.AverageLatencyConnector = prevData.AverageLatency;
                                        }
                                    }
                                }
                                if (data.Jitter > prevData.Jitter && prevData.Jitter >= 0 &&
                                    (float.IsNaN(data.JitterConnector) || prevData.Jitter < data.JitterConnector) &&
                                    prevData.HasData)
                                {
                                    data.JitterConnector = prevData.Jitter;
                                }
                            }
                        }
                    }
                    // Rounds the peak up to a readable scale. For example, 0.123 becomes 0.13,
                    // 2.31 becomes 2.4, 7.2 becomes 8, and 43 becomes 50 + 10 = 60.
                    if (maxLatency < 0.2)
                    {
                        maxLatency = (float)Math.Ceiling(maxLatency * 100f) / 100f;
                    }
                    else if (maxLatency < 4)
                    {
                        maxLatency = (float)Math.Ceiling(maxLatency * 10f) / 10f;
                    }
                    else if (maxLatency < 10)
                    {
                        maxLatency = (float)(Math.Ceiling(maxLatency));
                    }
                    else
                    {
                        maxLatency = (float)(Math.Ceiling(maxLatency / 10)) * 10 + 10;
                    }
                    // The scale grows at once but shrinks only on a drop of more than 15%. From
                    // 60, a new peak of 50 gives 10 / 60 ≈ 0.17 and applies, while a peak of 55
                    // gives 0.08 and is ignored.
                    if (maxLatency > MaxLatency)
                    {
                        MaxLatency = maxLatency;
                    }
                    else if ((MaxLatency - maxLatency) / MaxLatency > 0.15)
                    {
                        MaxLatency = maxLatency;
                    }

                    result = graphListRaw;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the cached gridlines when neither input has changed. Otherwise it picks a
        /// rounded step of 1, 2, 2.5, 5 or 7.5 times a power of ten, and places one line per step,
        /// measured down from graphLatencyRange.
        /// </summary>
        public StreamEditor GenerateConfig(Seldevel.Settings.DisplaySettings graphYAxisSettings, double graphLatencyRange)
        {
            float graphMaxLatency = AddOptions();

            // Only recalc gridlines if graph range, or range of latency to display, have changed.
            if (latencyRangeLast == graphLatencyRange && maxLatencyLast == graphMaxLatency)
            {
                return startInterest;
            }
            maxLatencyLast = graphMaxLatency;
            latencyRangeLast = graphLatencyRange;

            // Calculate gridline position.
            var newGridlinesState = new List<float>();
            // About one line per 30 units of range, capped at 10. For example, a range of 240
            // gives 8.
            double gridLinesNumberFromHeight = graphLatencyRange / 30;
            if (gridLinesNumberFromHeight > 10)
            {
                gridLinesNumberFromHeight = 10;
            }
            double latencySpan = graphMaxLatency / gridLinesNumberFromHeight;

            // Gridlines only set at specific values
            int exp = (int)Math.Round(Math.Log10(latencySpan));            // power of 10 (decimal place)
            // Example: a maximum of 60 over 8 lines gives a span of 7.5. That gives exp =
            // round(0.875) = 1 and dig = round(7.5) = 8, which becomes 80 with exp 0, then 100
            // from the ladder below, so the span is 10.
            int dig = (int)Math.Round(latencySpan / Math.Pow(10, exp - 1)); // first two digits of latencySpan
            if (dig < 10)
            {   // includes leading 0
                dig *= 10;
                exp = exp - 1;
            }
            if (dig <= 10)
            {
                dig = 10;
            }
            else if (dig <= 20)
            {
                dig = 20;
            }
            else if (dig <= 25)
            {
                dig = 25;
            }
            else if (dig <= 50)
            {
                dig = 50;
            }
            else if (dig <= 75)
            {
                dig = 75;
            }
            else
            {
                dig = 100;
            }

            latencySpan = Math.Round(dig / 10f, 2) * Math.Pow(10, exp);

            var gridLinesNumber = Math.Round(graphMaxLatency / latencySpan);
            double height = graphLatencyRange / (graphMaxLatency / latencySpan);
            // Continuing the example, there are 6 lines with height 240 / 6 = 40. That gives 200,
            // 160, 120, 80, 40 and 0, and only values above 10 are kept, so 0 is dropped.
            for (int i = 1; i <= gridLinesNumber; ++i)
            {
                float latency = (float)(graphLatencyRange - (i * height));
                if (latency > 10)
                {
                    newGridlinesState.Add(latency);
                }
            }

            startInterest = new StreamEditor
            {
                LatencyHeights = newGridlinesState,
                LatencyIncrement = (float)latencySpan
            };

            // For steps below 1, decimal places start at -exp and are increased until the scaled
            // step is whole, up to 10 places.
            if (exp < 0)
            {
                int decimalPlaces = -exp;
                while (Math.Round(latencySpan * Math.Pow(10, decimalPlaces)) != latencySpan * Math.Pow(10, decimalPlaces) && decimalPlaces < 10)
                {
                    decimalPlaces++;
                }
                startInterest.FormatString = String.Concat("{0:f", decimalPlaces, "}");
            }

            return startInterest;
        }
        /// <summary>
        /// Ceiling division gives the first point index at or after the time. For example, with a
        /// left edge of 0, a step of 20 and a time of 45, the result is (45 + 19) / 20 = 3.
        /// </summary>
        public int UncheckForm(long nanoTime, long nanoTimeLeft, long nanoTimeStep)
        {
            return (int)((nanoTime - nanoTimeLeft + nanoTimeStep - 1) / nanoTimeStep);
        }
        /// <summary>
        /// Integer division truncates toward zero, so in the same example the result is 2. A time 5
        /// ticks before the left edge also gives 0.
        /// </summary>
        public int CloneNetwork(long nanoTime, long nanoTimeLeft, long nanoTimeStep)
        {
            return (int)((nanoTime - nanoTimeLeft) / nanoTimeStep);
        }
        public int CloneNetwork(long nanoTime)
        {
            return CloneNetwork(nanoTime, this.ViewLeftTime.Ticks, this.TicksPerPoint);
        }
        public int CloneNetwork(DateTime time)
        {
            return CloneNetwork(time.Ticks);
        }
        public DateTime CleanGroup(int loc)
        {
            return ViewLeftTime + TimeSpan.FromTicks(loc * TicksPerPoint);
        }
        public long RegisterOutline(int loc)
        {
            return ViewLeftTime.Ticks + loc * TicksPerPoint;
        }
        /// <summary>
        /// The left edge is first passed through the UncheckGroup extension with the step.
        /// CheckActivator uses this overload for its display entry times.
        /// </summary>
        public long RegisterOutline(int loc, long nanoTimeStep)
        {
            return ViewLeftTime.UncheckGroup(nanoTimeStep).Ticks + loc * TicksPerPoint;
        }
        /// <summary>
        /// Sets the versionLength mode that IncreaseAddin later leaves again, and records the time
        /// to focus on.
        /// </summary>
        public void FindTemplate(DateTime time)
        {
            GraphTemporals.InteractionMode = PathContext.AssemblyList.versionLength;
            GraphTemporals.FocusRightTime = time;
        }
        /// <summary>
        /// Removes buckets from the newest end while their key is at or after the time, and reports
        /// whether any were removed. It does not signal a refresh.
        /// </summary>
        public bool GeneratePath(DateTime time)
        {
            bool removed = false;
            lock (dataPoints.keywordsList)
            {
                while (dataPoints.keywordsList.Count > 0 && dataPoints.keywordsList.Keys[dataPoints.keywordsList.Count - 1] >= time.Ticks)
                {
                    dataPoints.keywordsList.RemoveAt(dataPoints.keywordsList.Count - 1);
                    removed = true;
                }
            }
            return removed;
        }
        public IComment ReduceBitmap(DateTime time, double graphPeriodMinutes, bool useCache = true)
        {
            return ReduceBitmap(time, TimeSpan.FromMinutes(graphPeriodMinutes), useCache);
        }

        /// <summary>
        /// Returns the first cached comment within graphPeriod on either side of the time, in the
        /// collector's order, or null if there is none. With useCache false, the stale flag is left
        /// alone and the existing cache is searched as it is.
        /// </summary>
        public IComment ReduceBitmap(DateTime time, TimeSpan graphPeriod, bool useCache = true)
        {
            IComment result = null;
            if (treeListUpdated && useCache)
            {
                treeListCache = Collector.GetComments();
                treeListUpdated = false;
            }
            foreach (IComment comment in treeListCache)
            {
                if ((time - comment.Date).Duration() <= graphPeriod)
                {
                    result = comment;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Reloads stale comments the same way as ReduceBitmap, then keeps only those inside the
        /// current view.
        /// </summary>
        public List<IComment> EditMemory(bool useCache = true)
        {
            if (treeListUpdated && useCache)
            {
                treeListCache = Collector.GetComments();
                treeListUpdated = false;
            }
            return treeListCache.Where(ProcessPlugin).ToList();
        }
        /// <summary>
        /// Accepts point indexes 0 through PlotPointCount inclusive. Each call runs the full
        /// CheckActivator resampling, which can also change MaxLatency.
        /// </summary>
        public string AddBuilder(DateTime time, int pufferIndex)
        {
            if (pufferIndex < 0 || pufferIndex > PlotPointCount)
            {
                return null;
            }
            DriveLoader graphPoint = null;
            var graphData = CheckActivator();
            for (int i = 0; i < graphData.Length; ++i)
            {
                var pointGraphData = graphData[i];
                if (pointGraphData.BucketNumber == pufferIndex)
                {
                    graphPoint = pointGraphData;
                    break;
                }
            }
            if (graphPoint == null || !graphPoint.HasData)
            {
                return null;
            }
            const string ms = "ms";
            string separator = " (";
            var sb = new StringBuilder(String.Concat("[", time.ToLocalTime(), "]"));
            // A single sample shows one value, several show their count with average, minimum and
            // maximum, and none shows the no-data message. The loss line is appended only when at
            // least one packet was lost.
            if (graphPoint.LatencyCount == 1)
            {   // One data packet received in this time span
                if (graphPoint.AverageLatency > 0)
                {
                    sb.Append(String.Concat(Environment.NewLine, Messages.hostsNeedWindowsMessage, Math.Round(graphPoint.AverageLatency, 2), ms));
                }
            }
            else if (graphPoint.LatencyCount > 1)
            {   // More than one data packet received in this time span
                sb.Append(String.Concat(Environment.NewLine, Messages.taskbarSelectionMessage, graphPoint.LatencyCount,
                    Environment.NewLine, TreeContext.gmailMessage, Math.Round(graphPoint.AverageLatency, 2),
                    ms, separator, Messages.prefixPersistent, Math.Round(graphPoint.LatencyMinimum, 2), ms, separator,
                    Messages.dontAskCancelOption, Math.Round(graphPoint.LatencyMaximum, 2),
                    ms));
            }
            else
            {   // No packets received in this time span
                sb.Append(Environment.NewLine + Messages.proceedFileRemoved);
            }
            if (graphPoint.LostPacketCount > 0)
            {   // At least one missing packet
                return sb.Append(String.Concat(Environment.NewLine, Messages.outputTraceRouteProgress, Math.Round(graphPoint.LostPacketPc, 2), TreeContext.olderExceptionCell)).ToString();
            }
            else
            {
                return sb.ToString();
            }
        }
        public void ResolveStore()
        {
            var memoryUsageChanged_User = UpdateMemory;
            memoryUsageChanged_User?.Invoke();
        }
        /// <summary>
        /// The token is cancelled before the event is set, so a woken refresh loop sees the
        /// cancellation and exits instead of loading again.
        /// </summary>
        public void Dispose()
        {
            hostEvents.HostNameChanged -= ExtractAssembly;
            Collector.CommentsChanged -= JoinSymbol;
            ClearOutline -= AttachCondition;
            thirdCancelSource.Cancel();
            displayRefreshEvent.Set();
        }
        /// <summary>
        /// Both view edges are inclusive. Because the edges are read on every call, a view that
        /// follows the current time moves while filtering.
        /// </summary>
        private bool ProcessPlugin(IComment comment)
        {
            return comment.Date <= ViewRightTime && comment.Date >= ViewLeftTime;
        }
        /// <summary>
        /// Snapshot of the view and store bounds taken under the lock. It is compared between
        /// passes to decide whether a load is needed.
        /// </summary>
        public class FileInvoker
        {
            public long OldestContained { get; set; }
            public long NewestContained { get; set; }
            public long ViewLeftTicks { get; set; }
            public long ViewRightTicks { get; set; }
            public long TicksPerPoint { get; set; }
            public long OldestPossibleTicks { get; set; }
            public long MostRecentTicks { get; set; }
            public int PlotPointCount { get; set; }
            public TimeSpan ViewPeriod { get; set; }
            public bool JitterEnabled { get; set; }
            /// <summary>
            /// Returns false only when every compared field matches, and true if any one differs.
            /// ViewPeriod is not among the compared fields.
            /// </summary>
            public bool ReduceMethod(FileInvoker other)
            {
                if (this.OldestContained == other.OldestContained)
                {
                    if (this.NewestContained == other.NewestContained)
                    {
                        if (this.ViewLeftTicks == other.ViewLeftTicks)
                        {
                            if (this.ViewRightTicks == other.ViewRightTicks)
                            {
                                if (this.TicksPerPoint == other.TicksPerPoint)
                                {
                                    if (this.OldestPossibleTicks == other.OldestPossibleTicks && this.MostRecentTicks == other.MostRecentTicks)
                                    {
                                        if (this.PlotPointCount == other.PlotPointCount)
                                        {
                                            return !(this.JitterEnabled == other.JitterEnabled);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// Gridline result. FormatString keeps its default unless GenerateConfig finds a step below
        /// 1.
        /// </summary>
        public class StreamEditor
        {
            public List<float> LatencyHeights { get; set; }
            public float LatencyIncrement { get; set; }
            public string FormatString { get; set; } = Messages.tracerouteTargetCell;
        }
        public delegate void AddinCollection(bool isLoading);
        /// <summary>
        /// Signature of addMaxLatencyFunc. It receives this instance and returns the scale that
        /// AddOptions reports.
        /// </summary>
        public delegate float AssistantStack(ClientCollection tgViewModel);
        public delegate void BitmapTable(int hostID);
        /// <summary>
        /// Signature of ClearOutline. It carries the sender together with its right edge and
        /// period.
        /// </summary>
        public delegate void ConnectionFactory(ClientCollection sender, DateTime ViewRightTime, TimeSpan ViewPeriod);
        public delegate void DatabaseLoader(float maxLatency);
        public delegate void PathResolver(DateTime mostRecentTime);
        public delegate void ProjectLayout(int hopNumber, IHost host);
    }
}
