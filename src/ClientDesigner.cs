namespace IxdaRex {
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Seldevel.Controller;
    using Seldevel.Model;
    using Seldevel.Settings;

    /// <summary>
    /// Aggregates statistics for the go-out-and-back times for ping requests to each router along the path to
    /// a target host.
    /// </summary>
    public class ClientDesigner {
        StoreSet colDefs;
        CancellationTokenSource shutdownSource = new CancellationTokenSource();
        ConcurrentDictionary<int, DiskContext> pendingUpdates = new ConcurrentDictionary<int, DiskContext>(2, 200);
        BitmapToken graphContext;
        List<ProjectSet> hostStats = new List<ProjectSet>();
        object hostsLock = new object();
        float maxRouteLatency = 1.0f;
        ICollector collector;
        CancellationTokenSource workerCancellation;
        /// <summary>
        /// Created signaled so the first pass of the worker loop does not block; the loop then
        /// skips the pass if nothing is pending.
        /// </summary>
        AutoResetEvent updateSignal = new AutoResetEvent(true);
        bool zeroSamplesInSet;
        bool running;
        TimeSpan statUpdateDebounceWait = TimeSpan.FromMilliseconds(50);
        Func<IHost> getTargetHost;
        Func<IHost, bool> hostHasTimegraph;
        MemoryLayout hostRequested;
        OutlineStack statsUpdated;
        Action<Exception> updateFailed;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ClientDesigner(BitmapToken context, StoreSet statDefinitions) {
            graphContext = context;
            ColDefs = statDefinitions;
        }

        public static float vq = 0.005f;

        /// <summary>
        /// The time span over which sets of requests were made.
        /// </summary>
        public PaneSite GraphTemporals {
            get {
                return graphContext.sy;
            }
        }

        /// <summary>
        /// Gets or sets the delay used to gather bursts of time points before updating statistics.
        /// </summary>
        public TimeSpan StatUpdateDebounceWait {
            get { return statUpdateDebounceWait; }
            set { statUpdateDebounceWait = value; }
        }

        /// <summary>
        /// Gets the statistics definitions.
        /// </summary>
        public StoreSet ColDefs {
            get { return colDefs; }
            private set { colDefs = value; }
        }

        /// <summary>
        /// Gets or sets a function that provides the traced host.
        /// </summary>
        public Func<IHost> GetTargetHost {
            get { return getTargetHost; }
            set { getTargetHost = value; }
        }

        /// <summary>
        /// Gets or sets a function that determines whether the traced host has time graph status.
        /// </summary>
        public Func<IHost, bool> HostHasTimegraph {
            get { return hostHasTimegraph; }
            set { hostHasTimegraph = value; }
        }

        /// <summary>
        /// Notifies registrants of a request concerning a host in the traced set.
        /// </summary>
        public event MemoryLayout SplitSymbol {
            add {
                MemoryLayout handler = hostRequested;
                MemoryLayout expected;
                // Lock-free add: retry until no other thread swapped the delegate between the read
                // and the exchange.
                do {
                    expected = handler;
                    MemoryLayout newHandler = (MemoryLayout)Delegate.Combine(expected, value);
                    handler = Interlocked.CompareExchange(ref hostRequested, newHandler, expected);
                } while (handler != expected);
            }
            remove {
                MemoryLayout handler = hostRequested;
                MemoryLayout expected;
                do {
                    expected = handler;
                    MemoryLayout newHandler = (MemoryLayout)Delegate.Remove(expected, value);
                    handler = Interlocked.CompareExchange(ref hostRequested, newHandler, expected);
                } while (handler != expected);
            }
        }

        /// <summary>
        /// Notifies registrants that new stats have been calculated.
        /// </summary>
        public event OutlineStack LoadConnection {
            add {
                OutlineStack handler = statsUpdated;
                OutlineStack expected;
                do {
                    expected = handler;
                    OutlineStack newHandler = (OutlineStack)Delegate.Combine(expected, value);
                    handler = Interlocked.CompareExchange(ref statsUpdated, newHandler, expected);
                } while (handler != expected);
            }
            remove {
                OutlineStack handler = statsUpdated;
                OutlineStack expected;
                do {
                    expected = handler;
                    OutlineStack newHandler = (OutlineStack)Delegate.Remove(expected, value);
                    handler = Interlocked.CompareExchange(ref statsUpdated, newHandler, expected);
                } while (handler != expected);
            }
        }

        /// <summary>
        /// Notifies registrants that an exception occurred while updating statistics.
        /// </summary>
        public event Action<Exception> RegisterIcon {
            add {
                Action<Exception> handler = updateFailed;
                Action<Exception> expected;
                do {
                    expected = handler;
                    Action<Exception> newHandler = (Action<Exception>)Delegate.Combine(expected, value);
                    handler = Interlocked.CompareExchange(ref updateFailed, newHandler, expected);
                } while (handler != expected);
            }
            remove {
                Action<Exception> handler = updateFailed;
                Action<Exception> expected;
                do {
                    expected = handler;
                    Action<Exception> newHandler = (Action<Exception>)Delegate.Remove(expected, value);
                    handler = Interlocked.CompareExchange(ref updateFailed, newHandler, expected);
                } while (handler != expected);
            }
        }

        /// <summary>
        /// Gets the display settings.
        /// </summary>
        public DisplaySettings DisplaySettings {
            get { return graphContext.sv; }
        }

        /// <summary>
        /// number of hosts including the traced host.
        /// </summary>
        public int RowCount {
            get { return hostStats.Count; }
        }

        /// <summary>
        /// The maximum round-trip latency of any host in the set.
        /// </summary>
        public float MaxRouteLatency {
            get { return maxRouteLatency; }
        }

        /// <summary>
        /// Indicates whether no samples are available for latency calculations.
        /// </summary>
        public bool ZeroSamplesInSet {
            get { return zeroSamplesInSet; }
        }

        /// <summary>
        /// Starts background processing of this host set.
        /// </summary>
        public void SelectVector() {
            // Repeated calls while running do not start a second worker.
            if (running) {
                return;
            }
            running = true;
            // A fresh source per start lets DeleteAddin stop one worker without touching
            // shutdownSource, which is shared with EditMenu.
            workerCancellation = new CancellationTokenSource();
            var task = System.Threading.Tasks.Task.Factory.StartNew(RunBackground, System.Threading.Tasks.TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Stops background processing of this host set.
        /// </summary>
        public void DeleteAddin() {
            running = false;
            CancellationTokenSource cancellation = workerCancellation;
            if (cancellation != null) {
                cancellation.Cancel();
            }
            workerCancellation = null;
        }

        /// <summary>
        /// Sets the collector.
        /// </summary>
        public void SelectPackage(ICollector newCollector) {
            collector = newCollector;
        }

        /// <summary>
        /// Gets a value that determines whether the host set includes the traced host as its last element.
        /// </summary>
        public bool FinalDestinationReached {
            get {
                if (RowCount > 0) {
                    // Compares by reference to the current target host.
                    return hostStats.Last().Host == GetTargetHost();
                }

                return false;
            }
        }

        /// <summary>
        /// Retrieves the statistics of the current path out to the target host.
        /// </summary>
        /// <returns>
        /// Statistics to which clients of this class can subscribe.
        /// </returns>
        public List<ProjectSet> CleanIcon() {
            return hostStats;
        }

        /// <summary>
        /// Produces the text to accompany stats copied to the clipboard.
        /// </summary>
        public string ClearStream() {
            int maxLength = 0;
            var lines = new List<string>();

            var header = new List<List<string>> {
                new List<string> { MemoryTree.SplitSymbol(11903), GetTargetHost().PreferredName },
                new List<string> { MemoryTree.SplitSymbol(11928), GetTargetHost().IPAddress.ToString() },
                new List<string> { MemoryTree.SplitSymbol(11935), GraphTemporals.FocusLeftTime.ToLocalTime().ToString(MemoryTree.SplitSymbol(11956)) + MemoryTree.SplitSymbol(11959) + GraphTemporals.FocusRightTime.ToLocalTime().ToString(MemoryTree.SplitSymbol(11956)) }
            };
            // Labels are right-aligned to the longest one so the values start in one column.
            maxLength = header.Max(tokens => tokens[0].Length);
            lines.AddRange(header.Select(tokens => tokens[0].PadLeft(maxLength) + MemoryTree.SplitSymbol(10203) + tokens[1]));
            lines.Add(string.Empty);

            var rows = new List<List<string>> {
                new List<string> { MemoryTree.SplitSymbol(11966), MemoryTree.SplitSymbol(11973), MemoryTree.SplitSymbol(11982), MemoryTree.SplitSymbol(11989), MemoryTree.SplitSymbol(11996), MemoryTree.SplitSymbol(12003), MemoryTree.SplitSymbol(12010) },
            };
            rows.AddRange(
                hostStats.Select(stats =>
                    new List<string> { stats.Hop.ToString(), stats.TotalPacketCount.ToString(), Math.Round(stats.PacketLoss).ToString(), !Single.IsNaN(stats.Minimum) ? stats.Minimum.ToString(MemoryTree.SplitSymbol(123859)) : MemoryTree.SplitSymbol(13568), !Single.IsNaN(stats.Maximum) ? stats.Maximum.ToString(MemoryTree.SplitSymbol(123859)) : MemoryTree.SplitSymbol(13568), !Single.IsNaN(stats.Average) ? stats.Average.ToString(MemoryTree.SplitSymbol(123859)) : MemoryTree.SplitSymbol(13568), string.Format(MemoryTree.SplitSymbol(123868), stats.Host.PreferredName, ProjectService.SelectPackage(stats.Host.IPAddress))}
                )
            );
            // Each width is the longest cell in that column, header included. The last column is
            // never padded, so long host names do not widen the table.
            var columnWidths = rows[0].Select((s, i) => rows.Max(r => r[i].Length));
            foreach (var row in rows) {
                // Trimming stops trailing padding when the last cell is empty.
                lines.Add(string.Join(MemoryTree.SplitSymbol(123854), row.Select((s, i) => i >= row.Count - 1 ? s : s.PadLeft(columnWidths.ElementAt(i)))).TrimEnd(ControlCollection.SplitSymbol(0)));
            }

            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Loads a new set of traced hosts.
        /// </summary>
        public void AddPciture(int[] routeHosts) {
            var hostsUpdated = new Dictionary<int, ProjectSet>();
            lock (hostsLock) {
                LoadHosts(routeHosts, hostsUpdated);
            }

            if (statsUpdated != null && hostsUpdated.Count > 0) {
                statsUpdated(RowCount, hostsUpdated, MaxRouteLatency, ZeroSamplesInSet);
            }
        }

        /// <summary>
        /// Updates data for a latest route check.
        /// </summary>
        public void ListPane(IRouteHostStats routeStats) {
            // An empty result changes nothing, so neither the route nor the listeners are touched.
            if (routeStats.Stats == null || routeStats.Stats.Length == 0) {
                return;
            }

            var hostsUpdated = new Dictionary<int, ProjectSet>();
            lock (hostsLock) {
                if (routeStats.RouteHosts != null) {
                    LoadHosts(routeStats.RouteHosts, hostsUpdated);
                }
                for (int i = 0; i < hostStats.Count; i++) {
                    var context = new { Index = i, Host = hostStats[i] };

                    // Stats are matched by host ID, not position, so they land on the right row
                    // even after the route reshaped the set.
                    var newStats = routeStats.Stats.FirstOrDefault(statsToRestore => context.Host.Host.HostID == statsToRestore.HostID);
                    if (newStats != null) {
                        if (context.Host.DeleteAddin(newStats)) {
                            hostsUpdated[i] = context.Host;
                        }
                    }
                }

                UpdateDerivedStats(hostsUpdated);
            }

            // Listeners are called outside the lock so a handler that reads back into this object
            // cannot deadlock.
            if (statsUpdated != null) {
                if (hostsUpdated.Count > 0) {
                    statsUpdated(RowCount, hostsUpdated, maxRouteLatency, zeroSamplesInSet);
                }
            }
        }

        void UpdateDerivedStats(Dictionary<int, ProjectSet> hostsUpdated) {
            // Starting at 0 means a set with no samples, or only NaN maxima, reports a ceiling of
            // 0, since NaN comparisons are false.
            float newMaximum = 0;
            bool newZeroSamplesInSet = true;
            foreach (ProjectSet stats in hostStats) {
                if (stats.Maximum > newMaximum) {
                    newMaximum = stats.Maximum;
                }
                if (stats.TotalPacketCount > 0) {
                    newZeroSamplesInSet = false;
                }
            }
            maxRouteLatency = newMaximum;
            zeroSamplesInSet = newZeroSamplesInSet;

            // For each hop, finds the nearest hop before and after it with a valid average and at
            // least one good packet, with its distance in hops. For example, hop 3 with hop 2
            // lacking samples and hop 1 at 12.5 gets a prev of distance 2 and average 12.5.
            // Without such a neighbour the wrapperCount default is used.
            for (int i = 0; i < RowCount; ++i) {
                var prev = SolutionSite.wrapperCount;
                for (int j = i - 1; j >= 0; --j) {
                    if (!Single.IsNaN(hostStats[j].Average) && hostStats[j].GoodPacketCount > 0) {
                        prev = new ClientList(i - j, hostStats[j].Average);
                        break;
                    }
                }

                var next = SolutionSite.wrapperCount;
                for (int j = i + 1; j < RowCount; ++j) {
                    if (!Single.IsNaN(hostStats[j].Average) && hostStats[j].GoodPacketCount > 0) {
                        next = new ClientList(j - i, hostStats[j].Average);
                        break;
                    }
                }

                // Every setter is called even after one reports a change, so no derived value is
                // skipped.
                bool changed = false;
                if (hostStats[i].SelectPackage(prev, next)) { changed = true; }
                if (hostStats[i].CleanIcon(newMaximum)) { changed = true; }
                if (hostStats[i].ClearStream(newZeroSamplesInSet)) { changed = true; }
                if (hostStats[i].AddPciture(HostHasTimegraph(hostStats[i].Host))) { changed = true; }

                if (changed) {
                    hostsUpdated[i] = hostStats[i];
                }
            }
        }

        void LoadHosts(int[] routeHosts, Dictionary<int, ProjectSet> hostsUpdated) {
            IHost[] nextHosts = collector.GetHosts(routeHosts);
            var newSize = nextHosts.Length;

            // Trailing rows are removed and new rows appended, so hop numbers stay equal to index
            // plus one and existing rows keep their state.
            while (RowCount > newSize) {
                hostStats.RemoveAt(RowCount - 1);
            }
            while (RowCount < newSize) {
                var newHost = new ProjectSet(RowCount + 1);
                newHost.LoadConnection();
                hostStats.Add(newHost);
            }

            var target = GetTargetHost();
            ushort currentHop = 0;
            while (currentHop < RowCount) {
                ProjectSet stats = hostStats[currentHop];
                var nextHost = nextHosts[currentHop];
                stats.Collector = collector;

                // Record any stats that actually changed.
                if (stats.SplitSymbol(currentHop + 1, nextHost == target, nextHost))
                    hostsUpdated[currentHop] = stats;

                ++currentHop;
            }

            // Update the latency ceiling and sample state of all hosts in the set.
            foreach (var stats in hostStats) {
                bool changed = stats.CleanIcon(MaxRouteLatency);
                stats.ClearStream(ZeroSamplesInSet);
            }
        }

        /// <summary>
        /// Makes stats of the specified host appear to have been updated.
        /// </summary>
        public void SearchComponent(int hostId, bool flag) {
            Dictionary<int, ProjectSet> hostsUpdated = null;
            lock (hostsLock) {
                for (int i = 0; i < hostStats.Count; i++) {
                    if (hostStats[i].Host.HostID == hostId) {
                        hostsUpdated = new Dictionary<int, ProjectSet>(){{ i, hostStats[i] }};
                        break;
                    }
                }
            }

            if (hostsUpdated != null && statsUpdated != null) {
                statsUpdated(RowCount, hostsUpdated, maxRouteLatency, ZeroSamplesInSet);
            }
        }

        /// <summary>
        /// Indicates that the host name of the specified host has been resolved.
        /// </summary>
        public void UnregisterDisk(int hostId, string hostName, string alternateName) {
            Dictionary<int, ProjectSet> hostsUpdated = null;
            lock (hostsLock) {
                int i = 0;
                while (i < hostStats.Count) {
                    if (hostStats[i].Host.HostID == hostId) {
                        // Listeners are only told when the name change altered the row.
                        if (hostStats[i].SplitSymbol(hostName, alternateName)) {
                            hostsUpdated = new Dictionary<int, ProjectSet>(){{ i, hostStats[i] }};
                            break;
                        }
                    }
                    ++i;
                }
            }

            if (hostsUpdated != null && statsUpdated != null) {
                statsUpdated(RowCount, hostsUpdated, maxRouteLatency, ZeroSamplesInSet);
            }
        }

        /// <summary>
        /// Triggers stats updates.
        /// </summary>
        public void FreeNetwork() {
            var updatesToTraceHostsPane = new Dictionary<int, ProjectSet>();
            List<ProjectSet> hostsCopy;
            lock (hostsLock) {
                hostsCopy = new List<ProjectSet>(hostStats);
            }

            // Works on a copy so timegraph checks run without holding the lock while AddPciture
            // reports changes.
            for (int i = 0; i < hostsCopy.Count; i++) {
                var stats = hostsCopy[i];
                if (stats.AddPciture(HostHasTimegraph(stats.Host))) {
                    updatesToTraceHostsPane.Add(i, stats);
                }
            }

            if (updatesToTraceHostsPane.Count > 0 && statsUpdated != null) {
                statsUpdated(RowCount, updatesToTraceHostsPane, maxRouteLatency, zeroSamplesInSet);
            }
        }

        /// <summary>
        /// Raises a request for the host at the specified index.
        /// </summary>
        public void GenerateStore(int index) {
            // Hop numbers are one-based, so index 0 is reported as hop 1.
            hostRequested(hostStats[index].Host, index + 1);
        }

        /// <summary>
        /// Gets the hop corresponding to a host.
        /// </summary>
        public int CleanMenuItem(IHost host) {
            foreach (var stats in hostStats) {
                if (stats.Host == host) {
                    return stats.Hop;
                }
            }
            // 0 means the host is not in the set, as real hops start at 1.
            return 0;
        }

        /// <summary>
        /// Associates a time point to a host in the traced set.
        /// </summary>
        public void ShowResource(int hostId, DateTime statDate, int[] route) {
            pendingUpdates[hostId] = new DiskContext { StatDate = statDate, Route = route };
            updateSignal.Set();
        }

        /// <summary>
        /// Notifies the background processing that the traced host set has just been reset.
        /// </summary>
        public void IncreaseToolbar(DateTime statDate) {
            pendingUpdates.Clear();
            // Key -1 is the reset marker. Clearing first means per-host entries posted before the
            // reset are dropped, and RefreshStats stops at the marker and asks for the whole trace
            // instead.
            pendingUpdates[-1] = new DiskContext { StatDate = statDate };
            bool result = updateSignal.Set();
        }

        /// <summary>
        /// Updates data for a given point in time.
        /// </summary>
        public void ShowSymbol(DateTime statDate) {
            // Queues a full reset and then refreshes on the calling thread instead of waiting for
            // the worker.
            IncreaseToolbar(statDate);
            EditMenu();
        }

        /// <summary>
        /// Updates host name and stats information from the collector.
        /// </summary>
        public void EditMenu() {
            RefreshStats(shutdownSource.Token);
        }

        void RefreshStats(CancellationToken token) {
            if (collector == null) {
                return;
            }

            var updates = new List<int>();

            // Work on a snapshot of the pending dates and remove each taken entry from the pending collection.
            var recentlyAdded = pendingUpdates.ToArray();
            DateTime latestDate = DateTime.MinValue;
            bool remakeFromScratch = false;
            int[] routeHostOverride = null;
            foreach (var dateObj in recentlyAdded) {
                var context = new { Date = dateObj };
                DiskContext it;
                if (!pendingUpdates.TryRemove(context.Date.Key, out it)) {
                    continue;
                }

                // A reset replaces all per-host work, so the loop stops here and later snapshot
                // entries are left pending.
                if (context.Date.Key == -1) {
                    remakeFromScratch = true;
                    break;
                }

                updates.Add(context.Date.Key);

                var stats = hostStats.FirstOrDefault(statsCopy => context.Date.Key == statsCopy.Host.HostID);
                // A host not yet in the set can only be refreshed by ID when a route comes with
                // it; without one the whole trace is reloaded.
                if (stats == null && it.Route == null) {
                    remakeFromScratch = true;
                    break;
                }

                // Only the route of the newest posting is kept, so an older posting cannot
                // override a later route.
                if (it.StatDate > latestDate) {
                    latestDate = it.StatDate;
                    if (it.Route != null) {
                        routeHostOverride = it.Route;
                    }
                }
            }

            var endTime = graphContext.sy.FocusRightTime;
            var beginTime = graphContext.sy.FocusLeftTime;
            IRouteHostStats newStats = null;
            if (remakeFromScratch) {
                newStats = collector.GetTraceStats(beginTime, endTime, ColDefs.StatDefs.AddPciture());
            }
            else if (updates.Count > 0) {
                newStats = collector.GetTraceStatsByHostIDs(updates.ToArray(), beginTime, endTime, ColDefs.StatDefs.AddPciture());
            }

            // The collector query can be slow; if shutdown was requested meanwhile, results are
            // dropped rather than pushed to listeners.
            if (token.IsCancellationRequested) {
                return;
            }

            if (newStats != null) {
                newStats.SetStatDefs(ColDefs.StatDefs);
                // A route supplied by the collector wins over one taken from a posting.
                if (newStats.RouteHosts == null) {
                    newStats.RouteHosts = routeHostOverride;
                }
                ListPane(newStats);
            }
        }

        void ProcessUpdates(CancellationTokenSource cancellation) {
            IconLoader.SplitSymbol(MemoryTree.SplitSymbol(12043));
            var @event = new ManualResetEvent(false);

            while (!cancellation.IsCancellationRequested) {
                try {
                    // The debounce wait runs before waiting on the signal so that time points
                    // posted in a burst collapse into one refresh; pendingUpdates keys by host ID,
                    // so repeated postings for one host keep only the latest date and route.
                    // Setting InstantTraceGraphHostUpdates or a zero wait skips the delay.
                    if (StatUpdateDebounceWait.Ticks > 0 && !GraphTemporals.InstantTraceGraphHostUpdates) {
                        // Brief delay to conflate bursts of postings of time points.
                        @event.WaitOne(StatUpdateDebounceWait);
                    }

                    bool result = updateSignal.WaitOne();
                    if (cancellation.IsCancellationRequested) {
                        return;
                    }
                    if (collector == null || pendingUpdates.Count == 0) {
                        continue;
                    }
                    // Returns control in case the host list is waiting to go away.
                    if (collector.GetStatus() == CollectorStatus.Closed) {
                        return;
                    }

                    RefreshStats(cancellation.Token);
                }
                catch (OperationCanceledException) {
                    // We're being shut down, so don't do anything.
                    return;
                }
                catch (Exception e) {
                    Action<Exception> handler = updateFailed;
                    if (handler != null) {
                        handler(e);
                    }
                }
            }
        }

        /// <summary>
        /// Cancels all processing of this host set.
        /// </summary>
        public void CleanMethod() {
            // Signalling first wakes a worker blocked on updateSignal so it can see the
            // cancellation and leave.
            updateSignal.Set();
            shutdownSource.Cancel();
            CancellationTokenSource cancellation = workerCancellation;
            if (cancellation != null) {
                cancellation.Cancel();
            }
        }

        /// <summary>
        /// Entry point for <see cref="System.Threading.Tasks.Task"/>.
        /// </summary>
        void RunBackground() {
            ProcessUpdates(workerCancellation);
        }

        /// <summary>
        /// The date plus optional override array of route host objects, to use in refreshing the stats display.
        /// </summary>
        public class DiskContext {
            DateTime statDate;
            int[] route;

            /// <summary>
            /// The date.
            /// </summary>
            public DateTime StatDate {
                get { return statDate; }
                set { statDate = value; }
            }

            /// <summary>
            /// The replacement route
            /// </summary>
            public int[] Route {
                get { return route; }
                set { route = value; }
            }
        }
    }
}
