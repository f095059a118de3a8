/*
 * Keeps one ClientCollection view per IHost in `_views`. A second map, `_hosts`, is keyed by a
 * string built from the collector ID and host ID, so trace results carrying only IDs can find
 * their host. Views are created through HostView and Init, which apply the CanShowTimegraph gate,
 * and are removed through RemoveView; both announce the change on AddedRemovedTimegraphHost.
 * Scrolling in any one view calls back into SyncView, which sets the right time and period on
 * every view; `_isSyncing` makes nested calls during that loop return at once. SyncResult routes
 * each trace result to its view, and MaxDelayMsForScale gives each view its scale maximum.
 */
using Seldevel;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
    public class Toolbar
    {
        public delegate void ConditionManager(DateTime ViewLeftTime, DateTime ViewRightTime);
        /// <summary>
        /// Raised at the end of SyncView with the left time derived from the right time and the
        /// period that was applied.
        /// </summary>
        public event ConditionManager SyncedScrollChangedTime;

        public delegate int BookmarkEditor(IHost host, string collectorID);
        /// <summary>
        /// Plain delegate rather than an event: Init calls it for the new view's hop number and
        /// again for every existing view; if it is unset, new views start at hop 0.
        /// </summary>
        public BookmarkEditor JumpPointRequested;

        public delegate void ResourceResolver(DateTime ViewLeftTime, DateTime ViewRightTime);
        /// <summary>
        /// Raised from SyncResult when a live-scrolling view moves its right edge to a newer trace
        /// date.
        /// </summary>
        public event ResourceResolver RightClickMenuRequestedTime;

        /// <summary>
        /// Raised with TimegraphAdded true and the new view on add, and with TimegraphAdded false
        /// and no view on removal.
        /// </summary>
        public event Action<BuilderStream> AddedRemovedTimegraphHost;
        /// <summary>
        /// Receives exceptions forwarded from views and those thrown by JumpPointRequested while
        /// Init refreshes hop numbers.
        /// </summary>
        public event OutlineLayout ScrollError;
        public event Action<string, int> PopUpRequested;
        public event Action ViewUpdated;

        /// <summary>
        /// Entries are added only when Init's TryAdd into `_views` succeeds, and RemoveView drops
        /// them using the removed view's Key.
        /// </summary>
        private ConcurrentDictionary<string, IHost> _hosts = new ConcurrentDictionary<string, IHost>();
        /// <summary>
        /// Keyed by IHost, so each host has at most one view no matter which collector it came
        /// from.
        /// </summary>
        private ConcurrentDictionary<IHost, ClientCollection> _views = new ConcurrentDictionary<IHost, ClientCollection>();

        /// <summary>
        /// Passed to every view in Init; TimegraphSyncedScrollChanged writes the scrolled period
        /// into it.
        /// </summary>
        private ProcessSet _processSet = new ProcessSet();
        private ComponentCollection _panelState;
        /// <summary>
        /// Backing field for ForSummary.
        /// </summary>
        private bool _isJitterVisible;
        /// <summary>
        /// Re-entry guard shared by SyncView and TestReschedule: a view callback raised while views
        /// are being updated returns immediately instead of restarting the loop.
        /// </summary>
        private bool _isSyncing;
        private LicenseStatusMode _mode;

        private IPingServer _sdk;
        private BuilderStream _tooltipManager = new BuilderStream();

        private Func<int> _getGraphHeightCB = () => 0;
        private Func<int> _getGraphCountCB = () => 0;
        /// <summary>
        /// Last shared scale maximum; when it changes, the other views are told to refresh.
        /// </summary>
        private float _timebarMostRecentMaxLatency;
        /// <summary>
        /// Default admits every host; HostView consults it before creating a view.
        /// </summary>
        private DirectorySite _getDowntime = (IHost host, string collectorHostID) => true;

        /// <summary>
        /// ForSummary and EffectiveMode have private setters, so they are fixed here for the
        /// toolbar's lifetime.
        /// </summary>
        public Toolbar(IPingServer sdk, ComponentCollection panelState, bool forSummary, LicenseStatusMode mode)
        {
            _sdk = sdk;
            _panelState = panelState;
            ForSummary = forSummary;
            EffectiveMode = mode;
        }

        public int Count => _views.Count;

        public bool ForSummary { get { return _isJitterVisible; } private set { _isJitterVisible = value; } }

        public LicenseStatusMode EffectiveMode { get { return _mode; } private set { _mode = value; } }

        public void RefreshBehaviorInMenu()
        {
            foreach (var v in _views)
            {
                v.Value.IncreaseAddin();
            }
        }

        public void UnregisterView()
        {
            HideTimegraphsOnKeyNavigationMode();
        }

        /// <summary>
        /// Disposes every view, then empties `_views`; unlike RemoveView it raises no
        /// AddedRemovedTimegraphHost event.
        /// </summary>
        public void HideTimegraphsOnKeyNavigationMode()
        {
            var nodesLeft = _views.GetEnumerator();

            while (nodesLeft.MoveNext())
            {
                nodesLeft.Current.Value.Dispose();
            }

            _views.Clear();
        }

        public Func<int> GetControlHeight { get { return _getGraphHeightCB; } set { _getGraphHeightCB = value; } }
        public Func<int> GetHeightFromSettings { get { return _getGraphCountCB; } set { _getGraphCountCB = value; } }

        // Add

        private ClientCollection Init(IHost host, string collectorID)
        {
            ClientCollection view = new ClientCollection();
            // Bind the view's jitter and scale callbacks back to this toolbar so its decisions
            // reflect the current view count and panel settings.
            view.IsJitterEnabled = () => IsJitterEnabled();
            view.addMaxLatencyFunc = (o) => MaxDelayMsForScale(o);

            // An unknown collector ID returns null before anything is subscribed or registered.
            ICollector collector = _sdk.GetCollectorByID(collectorID);
            if (collector == null)
                return null;

            view.DeleteDevice(collector, host, _processSet, _panelState.sy, EffectiveMode);

            // Ask for the new view's hop number before it is stored; 0 if no handler is set.
            int hopNumberToCentralise = JumpPointRequested != null ? JumpPointRequested(host, collectorID) : 0;
            // Wire the view to this toolbar: errors go to ScrollError, scrolls to SyncView, close
            // requests to RemoveView, and pop-up requests out with the collector and host IDs.
            view.ReduceMethod += ForwardException;
            view.HopNumber = hopNumberToCentralise;
            view.ClearOutline += TimegraphSyncedScrollChanged;
            view.LoadBitmap += TimegraphCloseRequested;
            view.HidePage += () => PopUpRequested?.Invoke(view.Collector.CollectorID, view.Host.HostID);

            // Existing views are re-queried too; a nonzero answer replaces the stored hop, while 0
            // leaves it unchanged, and one failing lookup is reported without stopping the loop.
            if (JumpPointRequested != null)
            {
                foreach (KeyValuePair<IHost, ClientCollection> kvp in _views)
                {
                    try
                    {
                        int hopNumber = JumpPointRequested(kvp.Key, kvp.Value?.Collector?.CollectorID ?? "");
                        if (hopNumber != 0)
                            kvp.Value.HopNumber = hopNumber;
                    }
                    catch (Exception ex)
                    {
                        ScrollError?.Invoke(ex);
                    }
                }
            }

            if (_views.TryAdd(host, view))
            {
                bool hostAdded = _hosts.TryAdd(ClientCollection.BatchBuildDirectory(collectorID, host.HostID), host);
            }

            AddedRemovedTimegraphHost?.Invoke(new BuilderStream
            {
                NewTimeGraphVM = view,
                CollectorID = collectorID,
                HostID = host.HostID,
                TimegraphAdded = true
            });

            return view;
        }

        /// <summary>
        /// Example for setting -2 when ForSummary is false: views with hop 5 (MaxLatency 0), hop 3
        /// (42) and hop 1 (20) are scanned by descending hop, hop 5 is skipped and 42 is returned.
        /// With no positive latency the result is 10. When ForSummary is true, -2 is not above
        /// zero, so it falls through to the view's own latency.
        /// </summary>
        public float MaxDelayMsForScale(ClientCollection view)
        {
            // There are different ways the scale maximum can be determined and the setting will determine which is used.
            // - -2: Use the same scale for each host graph, taken from the furthest host that has a latency.
            // - >0: Use an explicit scale maximum.
            // - otherwise: Use the host's own maximum latency.

            if (_panelState != null && _panelState.sv.ScaleSampleTimesMS == -2)
            {
                if (!ForSummary) // Always show per-host scale for host summary since we don't want it to change often.
                {
                    float highestLatency = 0;
                    foreach (ClientCollection tg in _views.Values.OrderByDescending(t => t.HopNumber))
                    {
                        if (tg.MaxLatency > 0) { highestLatency = tg.MaxLatency; break; }
                    }

                    if (highestLatency <= 0)
                        highestLatency = 10f;

                    if (_timebarMostRecentMaxLatency != highestLatency)
                    {
                        _timebarMostRecentMaxLatency = highestLatency;
                        // The requesting view is excluded because it is already receiving the new
                        // value as this method's return.
                        foreach (ClientCollection tg in _views.Values.Where(t => t != view).OrderByDescending(t => t.HopNumber))
                        {
                            tg.SearchSelection();
                        }
                    }

                    return highestLatency;
                }
            }

            // An explicit setting such as 250 is returned as is for every view.
            if (_panelState != null && _panelState.sv.ScaleSampleTimesMS > 0)
            {
                return _panelState.sv.ScaleSampleTimesMS;
            }
            else
            {
                float latency = view.MaxLatency;
                // A view with no latency yet gets a default maximum of 10.
                return latency > 0 ? latency : 10f;
            }
        }

        private void TimegraphCloseRequested(ClientCollection clientView)
        {
            RemoveView(clientView.Host);
        }

        void ForwardException(Exception ex)
        {
            if (ScrollError != null)
            {
                ScrollError(ex);
            }
        }

        /// <summary>
        /// Applies one period to every view; does nothing while a sync is already running.
        /// </summary>
        public void TestReschedule(TimeSpan period)
        {
            if (_isSyncing) return;

            _isSyncing = true;
            try
            {
                foreach (var view in _views)
                {
                    view.Value.ViewPeriod = period;
                }
            }
            finally
            {
                _isSyncing = false;
            }
        }

        public void JitterVisibilityChanged()
        {
            foreach (KeyValuePair<IHost, ClientCollection> kvp in _views)
            {
                kvp.Value.ResolveStore();
            }
        }

        public void SyncView(ClientCollection clientView, DateTime rightTime)
        {
            // TimeSpan.Zero tells SyncView to keep the views' existing period rather than impose
            // one.
            SyncView(clientView, rightTime, TimeSpan.Zero);
        }

        public void SyncView(ClientCollection clientView, DateTime rightTime, TimeSpan period)
        {
            if (_isSyncing)
                return;

            _isSyncing = true;
            // While live scrolling, the stored right time is left alone because each view pins
            // itself to its own newest data.
            if (!_panelState.sy.IsLiveScrolling)
                _panelState.sy.TimeGraphRightTime = rightTime;

            // Stored before the loop, so a Zero request is saved as Zero even though the views
            // receive a concrete period.
            _panelState.sy.TimeGraphPeriod = period;

            try
            {
                foreach (KeyValuePair<IHost, ClientCollection> kvp in _views)
                {
                    ClientCollection view = kvp.Value;
                    if (_panelState.sy.IsLiveScrolling)
                    {
                        // MinValue means the view has no data yet, so it takes the requested time
                        // instead.
                        if (view.MostRecentTime > DateTime.MinValue)
                            view.ViewRightTime = view.MostRecentTime;
                        else
                            view.ViewRightTime = rightTime;
                    }
                    else
                    {
                        // Outside live mode the request is clamped to the view's newest data:
                        // newest 12:00, request 12:05 gives 12:00.
                        if (rightTime > view.MostRecentTime && view.MostRecentTime > DateTime.MinValue)
                            view.ViewRightTime = view.MostRecentTime;
                        else
                            view.ViewRightTime = rightTime;
                    }

                    // With Zero, the period is taken from the first view enumerated; after that it
                    // is nonzero, so views of 60s and 300s would all get that first view's period,
                    // and the event uses it too.
                    if (period == TimeSpan.Zero)
                        period = view.ViewPeriod;
                    view.ViewPeriod = period;
                }

                if (SyncedScrollChangedTime != null)
                    SyncedScrollChangedTime(DateUtil.GetLeftTime(rightTime, period), rightTime);
            }
            finally
            {
                _isSyncing = false;
            }
        }

        /// <summary>
        /// Live scrolling stays on only if the scrolled view's right edge sits exactly on its
        /// newest data, and is judged only when both times are set.
        /// </summary>
        void TimegraphSyncedScrollChanged(ClientCollection clientView, DateTime rightTime, TimeSpan period)
        {
            if (clientView.MostRecentTime > DateTime.MinValue)
            {
                if (clientView.ViewRightTime > DateTime.MinValue)
                    _panelState.sy.IsLiveScrolling = clientView.ViewRightTime == clientView.MostRecentTime;
            }

            _processSet.ForTimeSpan = period;
            SyncView(clientView, rightTime, period);
        }

        private IHost HaveHostValue(string collectorID, int hostID)
        {
            string hostKey = ClientCollection.BatchBuildDirectory(collectorID, hostID);
            IHost Host = null;
            if (_hosts.TryGetValue(hostKey, out Host))
            {
                return Host;
            }

            return null;
        }

        /// <summary>
        /// Toggles a host's view: removes it if present, otherwise shows or creates it.
        /// </summary>
        public void ShowView(IHost host, string collectorID)
        {
            if (_views.ContainsKey(host))
            {
                RemoveView(host);
            }
            else
            {
                ClientCollection tg = HostView(host, collectorID);
            }
        }

        /// <summary>
        /// An existing view is highlighted and returned; otherwise the gate decides, and null means
        /// the gate refused or Init failed.
        /// </summary>
        public ClientCollection HostView(IHost host, string collectorID)
        {
            ClientCollection tg;
            if (_views.TryGetValue(host, out tg))
            {
                tg.IsHighlighted = true;
                return tg;
            }
            else if (_getDowntime(host, collectorID) == true)
            {
                return Init(host, collectorID);
            }

            return null;
        }

        public DirectorySite CanShowTimegraph
        {
            get { return _getDowntime; }
            set { _getDowntime = value; }
        }

        /// <summary>
        /// Returns whichever view the dictionary enumerates first, or null when there are none.
        /// </summary>
        public ClientCollection GetView()
        {
            foreach (KeyValuePair<IHost, ClientCollection> kvp in _views)
            {
                ClientCollection tg = kvp.Value;
                return tg;
            }

            return null;
        }

        public ClientCollection GetView(IHost host)
        {
            ClientCollection tg;
            if (!_views.TryGetValue(host, out tg))
                return null;

            return tg;
        }

        /// <summary>
        /// Linear scan matching both host ID and collector ID.
        /// </summary>
        public ClientCollection GetView(int hostID, string collectorID)
        {
            foreach (ClientCollection tg in _views.Values)
            {
                if (tg.Host.HostID == hostID && tg.Collector.CollectorID == collectorID)
                    return tg;
            }

            return null;
        }

        public bool IsHostInTimegraph(IHost host)
        {
            if (host == null)
                return false;
            else
                return _views.ContainsKey(host);
        }

        public bool IsHostInTimegraph(int hostID, string collectorID)
        {
            return _views.Any(h => h.Value.Host.HostID == hostID && h.Value.Collector.CollectorID == collectorID);
        }

        /// <summary>
        /// With no match, FirstOrDefault yields a default pair whose Key is null, which the check
        /// below filters out.
        /// </summary>
        public void RemoveView(int hostID, string collectorID)
        {
            var tg = _views.FirstOrDefault(h => h.Key.HostID == hostID && h.Value.Collector.CollectorID == collectorID);
            if (tg.Key != null)
                RemoveView(tg.Key);
        }

        /// <summary>
        /// Disposes before removing, then drops the string-keyed host entry and announces the
        /// removal without the view.
        /// </summary>
        public void RemoveView(IHost host)
        {
            if (_views.ContainsKey(host))
            {
                _views[host].Dispose();
                ClientCollection tg;
                bool removed = _views.TryRemove(host, out tg);
                IHost removedHost;
                bool removedVisibleHost = _hosts.TryRemove(tg.Key, out removedHost);
                if (AddedRemovedTimegraphHost != null)
                {
                    AddedRemovedTimegraphHost(new BuilderStream
                    {
                        TimegraphAdded = false,
                        HostID = host.HostID,
                        CollectorID = tg.Collector.CollectorID
                    });
                }
            }
        }

        public List<IHost> GetAllHosts()
        {
            List<IHost> hosts = new List<IHost>();
            foreach (KeyValuePair<IHost, ClientCollection> kvp in _views)
            {
                hosts.Add(kvp.Value.Host);
            }

            return hosts;
        }

        public ICollection<ClientCollection> GetAllViews()
        {
            return _views.Values;
        }

        public bool HasTimeGraphs
        {
            get { return _views.Count > 0; }
        }

        /// <summary>
        /// Results whose IDs do not map to a registered host with a view are ignored. In live mode,
        /// a result at least as new as the view's data moves the right edge there and raises
        /// RightClickMenuRequestedTime; an older result only rebuilds if the path changed. Outside
        /// live mode, only MostRecentTime is advanced, and never backwards.
        /// </summary>
        public void SyncResult(ITraceEventArgs result, bool syncView = true)
        {
            ClientCollection tg;
            IHost host = HaveHostValue(result.CollectorID, result.HostID);
            if (host == null)
                return;

            if (!_views.TryGetValue(host, out tg))
            {
                return;
            }

            if (syncView && _panelState.sy.IsLiveScrolling)
            {
                // A view still at hop 0 adopts the result's hop number.
                if (tg.HopNumber == 0)
                    tg.HopNumber = result.HopNumber;

                // Left time is taken from the trace date using TicksPerPoint minus the result's
                // interval ticks.
                bool viewChanged = tg.GeneratePath(DateUtil.GetLeftTime(result.TraceDate, tg.TicksPerPoint - result.TraceInterval.Ticks));
                if (result.TraceDate >= tg.MostRecentTime)
                {
                    tg.HopNumber = result.HopNumber;
                    tg.MostRecentTime = result.TraceDate;
                    tg.ViewRightTime = tg.MostRecentTime;

                    if (RightClickMenuRequestedTime != null)
                        RightClickMenuRequestedTime(tg.ViewLeftTime, tg.ViewRightTime);
                }
                else if (viewChanged)
                {
                    tg.GenerateFile();
                }
            }
            else
            {
                if (result.TraceDate > tg.MostRecentTime)
                    tg.MostRecentTime = result.TraceDate;
            }
        }

        /// <summary>
        /// Integer division: height 600 with 2 views gives 600 / 3 = 200, which shows jitter if
        /// JitterHideHeight is 150; the extra 1 in the divisor is added even before any view
        /// exists.
        /// </summary>
        bool IsJitterEnabled()
        {
            if (EffectiveMode == LicenseStatusMode.Professional && _panelState.sv.ShowJitterGraphs)
                return _getGraphHeightCB() / (_views.Count + 1) >= _panelState.sv.JitterHideHeight;

            return false;
        }
    }
}
