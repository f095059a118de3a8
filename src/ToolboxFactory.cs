/*
 * Runs repeated hop-by-hop route traces toward one target host and turns their replies into
 * routes, per-hop events and delivered traces. ClearTemplate picks a depth, registers a
 * ClientTable in _concurrentTraces under its UTC start time, hands packets to _traceMgr and
 * schedules its own next run through a DeploymentManager whose Callback is ClearTemplate. HidePage
 * takes each reply packet, updates the matching trace and either sends packets for deeper hops or
 * completes the trace. A completed trace is removed from _concurrentTraces, moved to the end of
 * _recentRoutes and raised through UncheckGroup and UpdateMemory. Trace state is changed only
 * inside lock(_entities); _recentRoutes has its own lock, and events to _control are raised after
 * the _entities lock is released.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
    /// <summary>
    /// Coordinates each trace from launch to delivery. Traces overlap in time, so replies for one
    /// trace are also offered to the others through IncreaseAddin.
    /// </summary>
    public class ToolboxFactory
    {
        // Contains concurrent traces, keyed on start time
        private readonly ConcurrentDictionary<DateTime, ClientTable> _concurrentTraces = new ConcurrentDictionary<DateTime, ClientTable>();

        // Raised with any exception caught while tracing
        public event Action<Exception> ReduceMethod;

        // Will subscribe to this handler to get delivered traces. This handler returns a Trace objects.
        public event EventHandler<MenuList> UncheckGroup;

        // Raised with each delivered trace and whether it created a new route
        public event PaneSerializer UpdateMemory;


        /// <summary>
        /// Optional hook. When set, ClearTemplate invokes it with a MethodToken holding the new
        /// trace's time and interval before the ClientTable is registered and before any packets go
        /// to _traceMgr.
        /// </summary>
        public CommandFactory SendInvoker;
        // If launching from inside a control
        public ControlSite _control;

        /// <summary>
        /// Shared list from the caller, kept oldest first and capped at 100 entries by SplitClient.
        /// Every access in this class locks on the list itself, both inside and outside the
        /// _entities lock.
        /// </summary>
        private readonly List<PartitionEventArgs> _recentRoutes;

        /// <summary>
        /// Read again for each launch and each extension, so changed settings apply to the next
        /// packets sent.
        /// </summary>
        private readonly Func<CollectorSettings> _getSettings;
        /// <summary>
        /// Called every time an interval is needed: the trace interval, the spacing of the next
        /// start, and the three-interval span used for ForcePausedTreshold.
        /// </summary>
        private readonly Func<TimeSpan> _traceInterval;
        /// <summary>
        /// Also the lock object for all trace bookkeeping. SampleSets holds recorded traces, newest
        /// last, and Routes holds the known routes.
        /// </summary>
        private readonly TreeNodeStream _entities;
        /// <summary>
        /// Trace time at which the four-repeat check in HidePage last fired. The check is skipped
        /// for traces starting less than 15 seconds after that time.
        /// </summary>
        private DateTime _lastRepeatCheck = DateTime.UtcNow;
        /// <summary>
        /// Polled after each launch. A Paused status stops ClearTemplate from scheduling its
        /// successor.
        /// </summary>
        private readonly Func<CollectorStatus> _collectorStatus;
        /// <summary>
        /// Receives packet arrays through TestDirectory, scheduled launches through LoadPackage,
        /// and target hop corrections through UncheckGroup.
        /// </summary>
        private readonly DiskDictionary _traceMgr;
        private readonly Hosts _hostsMgr;
        /// <summary>
        /// Stamped on every packet, schedule entry and ProjectInvoker built here.
        /// </summary>
        private readonly string _collectorID;
        /// <summary>
        /// Host ID list last attached to a ProjectInvoker. GenerateFile compares new routes against
        /// it, so an unchanged route is not sent again.
        /// </summary>
        private int[] _lastTraceHostIDs;
        /// <summary>
        /// Trace time paired with _lastTraceHostIDs. It is passed to PcitureContext.ReduceMethod to
        /// throttle how often route lists are attached.
        /// </summary>
        private DateTime _lastTraceTime;
        /// <summary>
        /// Set only by LoadPackage and never cleared in this class. Once set, each running trace
        /// still finishes, but no successor is scheduled.
        /// </summary>
        private bool _isRestartPending;

        // Apply IP fencing to this trace
        private bool _apply_ip_fence = true;

        /// <summary>
        /// Only stores its dependencies. Tracing begins when ClearTemplate runs, either called
        /// directly or through a DeploymentManager built by IncreaseActivity and passed to
        /// _traceMgr.LoadPackage.
        /// </summary>
        public ToolboxFactory(TreeNodeStream entities, Hosts hostsMgr, List<PartitionEventArgs> recentRoutes, DiskDictionary traceMgr, string collectorID, Func<TimeSpan> traceInterval, Func<CollectorStatus> collectorStatus, Func<CollectorSettings> getSettings, CancellationToken cancellationToken)
        {
            this._collectorStatus = collectorStatus;
            this._traceInterval = traceInterval;
            this._recentRoutes = recentRoutes;
            this._entities = entities;
            this._traceMgr = traceMgr;
            this._collectorID = collectorID;
            this._getSettings = getSettings;
            this._hostsMgr = hostsMgr;
        }

        /// <summary>
        /// One-way switch: it stops the self-rescheduling chain in ClearTemplate without touching
        /// traces already in _concurrentTraces.
        /// </summary>
        public void LoadPackage()
        {
            this._isRestartPending = true;
        }

        /// <summary>
        /// Builds the MenuList for a new trace from a route copy. It applies the instance-wide
        /// first-trace fence at most once.
        /// </summary>
        private MenuList ClearOutline(PartitionEventArgs route, DateTime traceTime, TimeSpan traceInterval, bool forceFence = false)
        {
            // Trace times are dictionary keys and are compared with UtcNow elsewhere, so a local
            // or unspecified Kind is rejected with an exception whose message includes the Kind.
            if (traceTime.Kind != DateTimeKind.Utc)
                throw new Exception(string.Format(ImageStream.ReduceMethod(71480), traceTime.Kind));

            // The non-short-circuit OR evaluates both flags. The fence is on for the first trace
            // this instance creates, and afterwards only when forceFence is true.
            var trace = new MenuList(_apply_ip_fence | forceFence, traceTime, traceInterval, route);
            // Clearing the flag here means later traces are fenced only when the caller forces it.
            _apply_ip_fence = false;
            return trace;
        }

        /// <summary>
        /// Launches one trace and chains the next. Under the lock it picks a depth and a starting
        /// route and builds the MenuList. Outside the lock it registers the ClientTable, fills and
        /// sends the packets, and, unless paused or a restart is pending, schedules its successor.
        /// Every exception goes to the ReduceMethod event.
        /// </summary>
        public void ClearTemplate(TimeSpan interHopDelay, bool isStartTrace, DateTime forcePausedThreshold)
        {
            try
            {
                var settings = _getSettings();
                bool forceFence = false;
                // The fence is forced when SolutionHelper.ReduceMethod returns true for the time
                // elapsed since forcePausedThreshold and a ten-second span.
                if (SolutionHelper.ReduceMethod(DateTime.UtcNow - forcePausedThreshold, TimeSpan.FromSeconds(10.0)))
                    forceFence = true;
                PacketInformation[] packetInformations;
                DateTime traceTime = DateTime.UtcNow;
                MenuList mtp;
                PartitionEventArgs matchingRoute = null;
                PartitionEventArgs routeInfo = null;
                int hopCount = 0;
                bool doingRouteDiscovery = false;

                // Shares the lock with HidePage, so the depth is chosen from a consistent view of
                // active and recorded traces.
                lock (this._entities)
                {
                    routeInfo = null;

                    // See if we should not go too many hops ahead
                    foreach (var p in _concurrentTraces)
                    {
                        // If a leading active trace has reached the target then we should stop
                        if (p.Value.ClearOutline)
                        {
                            // The first active trace found with ClearOutline set fixes the depth
                            // at one past its target hop. For example, a target positioned at hop
                            // 7 gives hopCount 8. Iteration order over the concurrent dictionary
                            // is not defined, so with several such traces any one of them may win.
                            hopCount = p.Value.TargetPositioningHop + 1;
                            break;
                        }
                    }

                    if (hopCount == 0)
                    {
                        // Scans recorded sample sets newest first. The first one with a complete
                        // route supplies both the depth (its last hop + 1) and the starting route.
                        for (int iSet = this._entities.SampleSets.Count - 1; iSet >= 0; iSet--)
                        {
                            if (hopCount == 0)
                            {
                                if (this._entities.SampleSets.QuoteLine[iSet].ReduceMethod.IsComplete)
                                {
                                    routeInfo = this._entities.SampleSets.QuoteLine[iSet].ReduceMethod;
                                    hopCount = routeInfo.Hosts.LastHopNumber + 1;
                                    break;
                                }
                            }
                        }

                        // With no lead trace and no complete recorded route, the trace goes to
                        // full depth.
                        if (hopCount == 0)
                            hopCount = ClientTable.keywordsList + 1;
                    }

                    // Clamps the depth so it never exceeds keywordsList + 1, even when a recorded
                    // route is longer.
                    hopCount = Math.Min(hopCount, ClientTable.keywordsList + 1);

                    // True exactly when the depth is the maximum. This covers the fallback case
                    // and any clamped route, and it later makes a target reply call TestDirectory.
                    doingRouteDiscovery = hopCount == ClientTable.keywordsList + 1;


                    // No completed route found. Use a recent route
                    if (routeInfo == null)
                    {
                        // Falls back to the newest sample set's route even if it is incomplete, so
                        // the trace still starts from the latest known route.
                        if (this._entities.SampleSets.Count > 0)
                            routeInfo = this._entities.SampleSets.QuoteLine[this._entities.SampleSets.Count - 1].ReduceMethod;
                    }

                    if (routeInfo != null)
                    {
                        matchingRoute = routeInfo;
                        // matchingRoute keeps the original for later comparison in HidePage. The
                        // MenuList is built from the UncheckGroup result.
                        routeInfo = PartitionEventArgs.UncheckGroup(matchingRoute); //  Don't link a Trace object!
                    }
                    else
                    {
                        // With no recorded sets, the trace starts from an empty
                        // PartitionEventArgs.
                        routeInfo = new PartitionEventArgs();
                    }

                    // The array length equals the depth. Its slots are filled after the lock is
                    // released.
                    packetInformations = BitmapContext.ReduceMethod(hopCount);
                    // Get a trace packet
                    mtp = this.ClearOutline(routeInfo, traceTime, _traceInterval(), isStartTrace || forceFence);
                }

                // Notify app that a new trace is starting
                if (SendInvoker != null)
                    SendInvoker.Invoke(new MethodToken { TraceDatime = mtp.TraceDatime, TraceInterval = mtp.TraceInterval });

                // Create a new trace
                bool setResult = this._concurrentTraces.TryAdd(mtp.TraceDatime, new ClientTable(mtp, matchingRoute, (ushort)(int)MenuItemList.ReduceMethod(packetInformations), doingRouteDiscovery));

                // When DockingPaneCollection.ReduceMethod returns true for the configured
                // InterHopDelay and TimeSpan.Zero, the caller's interHopDelay is used; otherwise
                // the configured value is used.
                var requestInterval = DockingPaneCollection.ReduceMethod(settings.InterHopDelay, TimeSpan.Zero) ? interHopDelay : settings.InterHopDelay;

                // Launch the ping packets
                for (ushort i = 0; i < (int)MenuItemList.ReduceMethod(packetInformations); i++)
                {
                    // The array index is passed as the hop number, so packet i probes hop i. All
                    // packets are addressed to the target host's IP.
                    PacketInformation pi = new PacketInformation(this._collectorID, mtp.TraceDatime, this._hostsMgr.TargetHost.IPAddress, settings.PingTypeID, (ushort)i, settings.PacketSize, settings.Timeout, requestInterval, settings.TosDSCPHeaderByte, settings.GetCargoValue(), settings.AllowPacketFragmentation)
                    { GeneratorSettings = settings.PacketGenSettings };

                    packetInformations[i] = pi;               
                }
                this._traceInterval();
                // Slot 0 becomes the target probe. HidePage stores its reply in Results[0] and
                // derives TargetProbeResult from it.
                packetInformations[0].MakeTargetProbe(); // Turn on the target TTL packet
                // The whole array goes to the trace manager in one call, after the ClientTable is
                // registered, so HidePage can find the trace by its time.
                this._traceMgr.TestDirectory(packetInformations);
                // The successor is scheduled only while not paused and no restart is pending;
                // otherwise the chain ends after this trace.
                bool isPaused = this._collectorStatus() == CollectorStatus.Paused;
                if (isPaused == false)
                {
                    // If we are not paused then launch another trace
                    if (!this._isRestartPending)
                    {
                        // The successor is a non-start trace. It carries this trace's depth and
                        // starts one interval after the default When from IncreaseActivity.
                        DeploymentManager ds = IncreaseActivity(false);
                        ds.MostRecentHopCount = hopCount; // Tells us the HOP count that this trace packet goes to
                        ds.When += this._traceInterval().Ticks; // Spread the starts over time
                        this._traceMgr.LoadPackage(ds);
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are reported through the event and not rethrown, so a failed launch
                // does not propagate to the scheduler.
                this.ReduceMethod(ex);
            }
        }

        /// <summary>
        /// Builds a schedule entry whose Callback is ClearTemplate, so running it launches a trace
        /// that schedules the next one. The pause threshold comes from PathCollection.ReduceMethod
        /// over now and three trace intervals; for example, a 2-second interval gives a 6000 ms
        /// span.
        /// </summary>
        public DeploymentManager IncreaseActivity(bool isStartTrace)
        {
            return new DeploymentManager()
            {
                IsStartTrace = isStartTrace,
                Callback = this.ClearTemplate,
                CollectorID = this._collectorID,
                TraceInterval = _traceInterval(),
                MostRecentHopCount = ClientTable.keywordsList,
                When = MethodSet.ReduceMethod(),
                ForcePausedTreshold = PathCollection.ReduceMethod(DateTime.UtcNow, TimeSpan.FromMilliseconds(this._traceInterval().TotalMilliseconds * 3.0))
            };
        }

        // MUST BE CALLED FROM IN OUR LOCK
        private void UnregisterView(ClientTable trace, ushort endHop, ref List<ServerManager> hopReports)
        {
            // Visits hops 1 up to but excluding endHop, also bounded by the Results length. Hop 0
            // is skipped because it holds the target probe. For example, endHop 4 visits hops 1, 2
            // and 3.
            ushort hop = 1;

            while (hop < endHop && hop < (int)DeploymentTable.ReduceMethod(trace.Results))
            {
                if (trace.Results[hop] != null)
                {
                    // Checked first so that only a result accepted by NetworkSet.UpdateMemory can
                    // record a latency or produce a report.
                    if (NetworkSet.UpdateMemory(trace.Results[hop].edx)) // Not timeout ignore this
                    {

                        // A latency is written when none exists for the hop yet, or when
                        // NetworkSet.ClearTemplate returns true for the value already stored.
                        if (trace.IncreaseActivity.ContainsKey(hop) == false || NetworkSet.ClearTemplate(trace.IncreaseActivity[hop]))
                        {
                            if (trace.UnregisterView.Hosts.HasHostAtHop(hop) == false)
                            {
                                // A hop with a reply but no host gets _hostsMgr.EmptyHost before
                                // its latency is stored. Like every host change in this class,
                                // this is followed by LoadBitmap on the trace.
                                trace.UnregisterView.Hosts.Set(hop, this._hostsMgr.EmptyHost);
                                trace.LoadBitmap();
                            }

                            trace.IncreaseActivity[hop] = trace.Results[hop].edx;
                            // The list is created lazily, so null means there is nothing to
                            // report. Callers handle that with a null-conditional call.
                            if (hopReports == null)
                                hopReports = new List<ServerManager>();

                            // Each accepted hop is queued for DisconnectLine, which runs after the
                            // caller releases the lock.
                            hopReports.Add(new ServerManager { Hop = hop, Trace = trace });
                        }
                    }
                }

                hop++;
            }
        }

        // Need to deliver trace or partial trace
        public void HidePage(PacketInformation packetInformation)
        {
            // Handles one reply packet. Under the lock it finds the trace and records the result,
            // then branches on the packet kind: target probe, timeout, target IP or intermediate
            // host. It offers the reply to the other traces and, when the trace is ready, either
            // sends deeper packets or completes it. Events are raised outside the lock.
            try
            {
                // Collected inside the lock and delivered after it, so _control and the trace
                // events are never invoked while _entities is held.
                List<ServerManager> hopReports = null;
                // Hop reported at the end. It may move to the target positioning hop;
                // needMoreResults decides whether that report is sent at all.
                ushort completedHop = packetInformation.Hop;
                bool needMoreResults = true;
                MenuList trace = null;
                ClientTable activeTrace = null;

                lock (this._entities)
                {
                    // This trace may have already finished
                    if (this._concurrentTraces.TryGetValue(packetInformation.TraceDateTime, out activeTrace) == false)
                        return;

                    // An ignore packet drops the whole trace. Later packets with the same time
                    // then fail the lookup above.
                    if (packetInformation.IsIgnore)
                    {
                        // If this is a packet to discard
                        this._concurrentTraces.TryRemove(activeTrace.Trace.TraceDatime, out activeTrace);
                        return;
                    }


                    // The trace joins SampleSets on its first reply, through DeleteDevice. The
                    // flag is set whatever that call returns, so the add is tried only once.
                    if (!activeTrace.AddedToEntities)
                    {
                        bool added = this._entities.SampleSets.DeleteDevice(activeTrace.Trace);
                        activeTrace.AddedToEntities = true;
                    }

                    // Sticky: one non-participating packet blocks any later extension of this
                    // trace.
                    activeTrace.PacketsWereRefused |= packetInformation.IsNotParticipating;

                    if (packetInformation.IsTargetProbe)
                    {
                        // Slot 0 always holds the target probe reply, whatever hop the packet
                        // carries.
                        activeTrace.Results[0] = new ClientTable.ToolboxSettings { keywordsList = packetInformation.ReplyAddress, edx = packetInformation.Latency };
                    }

                    else if ((int)DeploymentTable.ReduceMethod(activeTrace.Results) > packetInformation.Hop) // This packet is for the intermediate traces
                    {
                        // Other replies are stored at their hop.
                        activeTrace.Results[(int)packetInformation.Hop] = new ClientTable.ToolboxSettings { keywordsList = packetInformation.ReplyAddress, edx = packetInformation.Latency };
                    }
                    else
                    {
                        // A reply for a hop beyond the Results array is dropped with no per-hop
                        // event.
                        return;
                    }

                    if (packetInformation.IsTargetProbe)
                    {
                        // TargetProbeResult is the measured latency only when the reply came from
                        // the target itself; otherwise it is NetworkSet.bal.
                        if (packetInformation.IsTargetIP)
                        {
                            activeTrace.TargetProbeResult = packetInformation.Latency;
                        }
                        else
                        {
                            activeTrace.TargetProbeResult = NetworkSet.bal;
                        }


                        // With ClearOutline set, the probe latency is recorded at the known target
                        // hop and that hop is reported. Without it, the probe produces no per-hop
                        // event.
                        if (activeTrace.ClearOutline)
                        {
                            activeTrace.IncreaseActivity[activeTrace.TargetPositioningHop] = activeTrace.TargetProbeResult;
                            completedHop = activeTrace.TargetPositioningHop;
                        }
                        else
                        {
                            needMoreResults = false;
                        }
                    }
                    else if (packetInformation.IsTimeoutOrNotParticipating)
                    {
                        // A timeout within activeTrace.ReduceMethod hops records its latency,
                        // placing EmptyHost first if needed. A timeout beyond that produces no
                        // event.
                        if (packetInformation.Hop <= activeTrace.ReduceMethod)
                        {
                            if (activeTrace.UnregisterView.Hosts.HasHostAtHop(packetInformation.Hop) == false)
                            {
                                activeTrace.UnregisterView.Hosts.Set(packetInformation.Hop, this._hostsMgr.EmptyHost);
                                activeTrace.LoadBitmap();
                            }

                            activeTrace.IncreaseActivity[packetInformation.Hop] = packetInformation.Latency;
                        }
                        else
                        {
                            needMoreResults = false;
                        }
                    }
                    else
                    {
                        // A reply at exactly the ReduceMethod hop flushes accepted results for all
                        // lower hops into hopReports.
                        if (packetInformation.Hop == activeTrace.ReduceMethod)
                            UnregisterView(activeTrace, activeTrace.ReduceMethod, ref hopReports);


                        if (packetInformation.IsTargetIP)
                        {
                            // Need IP Fencing?
                            for (int i = 1; i < (int)DeploymentTable.ReduceMethod(activeTrace.Results); i++)
                            {
                                if (activeTrace.Results[i] != null)
                                {
                                    // The target address recorded at a lower hop means this reply
                                    // was reflected. For example, target seen at hop 3 and this
                                    // packet at hop 5 means the packet is discarded.
                                    if (activeTrace.Results[i].keywordsList.Equals(packetInformation.TargetAddress))
                                    {
                                        if (i < packetInformation.Hop)
                                        {
                                            // Discard this packet because the IP Address was reflected from an earlier hop
                                            needMoreResults = false;
                                            break;
                                        }
                                    }
                                }
                            }

                            // The target position only moves to the same or a lower hop. For
                            // example, with the target at hop 8, a target reply at hop 6 moves it
                            // to 6, while one at hop 9 is discarded.
                            if (!needMoreResults || packetInformation.Hop > activeTrace.TargetPositioningHop)
                                needMoreResults = false;
                            else
                            {
                                activeTrace.TargetPositioningHop = packetInformation.Hop;
                                activeTrace.Trace.TargetPositionerResponded = true;
                                // The target host is set at this hop, and the two calls below trim
                                // the route so it ends at the target.
                                activeTrace.UnregisterView.Hosts[packetInformation.Hop] = this._hostsMgr.TargetHost;
                                // We have reached the target. There should be no other hosts beyond this point.  Remove any hops that have slipped in.
                                activeTrace.UnregisterView.Hosts.RemoveHostsNotAtHop(this._hostsMgr.TargetHost, packetInformation.Hop);
                                // We have reached the target. There should be no other hosts beyond this point.  Remove any hops that have slipped in.
                                activeTrace.UnregisterView.Hosts.ShortenToHop(packetInformation.Hop);
                                // During route discovery, the corrected target hop is also pushed
                                // to the trace manager and the trace.
                                if (activeTrace.DoingRouteDiscovery)
                                    TestDirectory(activeTrace);
                                activeTrace.LoadBitmap();


                                // Only when ClearTemplate is set is the probe latency recorded
                                // here and the hop reported; otherwise no per-hop event is sent.
                                if (activeTrace.ClearTemplate)
                                {
                                    activeTrace.IncreaseActivity[packetInformation.Hop] = activeTrace.TargetProbeResult;
                                }
                                else
                                {
                                    needMoreResults = false;
                                }
                            }
                        }
                        else
                        {
                            // Intermediate host reply. Three ways are tried in turn until
                            // latencySet is true: the existing host, a matching recent route, and
                            // finally a new host.
                            bool latencySet = false;

                            if (activeTrace.UnregisterView.Hosts.HasHostAtHop(packetInformation.Hop))
                            {
                                // The host already at this hop accepts the reply address, so only
                                // the latency changes.
                                if (activeTrace.UnregisterView.Hosts[packetInformation.Hop].UpdateMemory(packetInformation.ReplyAddress))
                                {
                                    // Just update the latency value an move on
                                    activeTrace.IncreaseActivity[packetInformation.Hop] = packetInformation.Latency;
                                    latencySet = true;
                                }
                            }

                            if (!latencySet)
                            {
                                // Check for matching route
                                Seldevel.Model.RouteHosts routeInfo = activeTrace.UnregisterView.Hosts.Copy();
                                // Provisional host with HostID 1, on a copy used only for
                                // matching. The trace's own hosts change only if a recent route is
                                // adopted.
                                routeInfo[packetInformation.Hop] = new AssistantDictionary(String.Empty, packetInformation.ReplyAddress, ConditionStream.keywordsList) { HostID = 1 };

                                // Returns the recent route with the most responsive hosts that
                                // matches the candidate, or WindowLayout.keywordsList.
                                var nextRoute = LoadBitmap(routeInfo);
                                if (nextRoute != null)
                                {
                                    // Adopts a copy of the matched route. The hop is then checked
                                    // again against the adopted hosts.
                                    activeTrace.Trace.ReduceMethod = PartitionEventArgs.UncheckGroup(nextRoute);
                                    activeTrace.LoadBitmap();
                                }

                                if (nextRoute != null)
                                {
                                    AssistantDictionary matchingHost;
                                    if (activeTrace.UnregisterView.Hosts.TryGetHost(packetInformation.Hop, out matchingHost))
                                    {
                                        if (matchingHost.UpdateMemory(packetInformation.ReplyAddress))
                                        {
                                            // Just update the latency value an move on
                                            activeTrace.IncreaseActivity[packetInformation.Hop] = packetInformation.Latency;
                                            latencySet = true;
                                        }
                                    }
                                }
                            }

                            if (!latencySet)
                            {
                                // Need a new IP address
                                List<AssistantDictionary> hosts = activeTrace.SplitClient(packetInformation.ReplyAddress);
                                // Resolves or creates a host for the reply address from the
                                // trace's candidate list, and places it at this hop.
                                AssistantDictionary host = this._hostsMgr.GetOrAddHost(String.Empty, packetInformation.ReplyAddress, string.Empty, hosts);
                                activeTrace.UnregisterView.Hosts[packetInformation.Hop] = host;
                                activeTrace.UnregisterView.Hosts.RemoveHostsNotAtHop(host, packetInformation.Hop); // Remove any hops that have slipped in.
                                activeTrace.IncreaseActivity[packetInformation.Hop] = packetInformation.Latency;
                                activeTrace.LoadBitmap();
                            }
                        }
                    } // Target IP

                    // Offers this reply to the other active traces while still holding the lock.
                    IncreaseAddin(activeTrace, packetInformation);

                    // The extend-or-complete decision runs only when activeTrace.UpdateMemory is
                    // true. Until then, only the per-hop event below can be sent.
                    if (activeTrace.UpdateMemory)
                    {
                        bool traceNextNode = false;

                        // Extend when neither ClearOutline nor UncheckGroup is set and the route
                        // does not yet end at the target.
                        if (!activeTrace.ClearOutline && !activeTrace.UncheckGroup)
                        {
                            if (activeTrace.UnregisterView.Hosts.LastHost != this._hostsMgr.TargetHost)
                                traceNextNode = true;
                        }

                        if (!traceNextNode)
                        {
                            // When the probe result fails NetworkSet.UpdateMemory and no target
                            // hop is fixed, the trace extends if its hosts match no known route.
                            if (!NetworkSet.UpdateMemory(activeTrace.TargetProbeResult) && !activeTrace.ClearOutline)
                            {
                                // Check for matching route
                                var matchingRoute = activeTrace.MatchingRoute;
                                // check starts true when there is no starting route or the hosts
                                // differ from it. A richer match in _recentRoutes clears it.
                                bool check = matchingRoute == null || !matchingRoute.Hosts.HasSameHosts(activeTrace.UnregisterView.Hosts);

                                if (check)
                                {
                                    // Search for a new matching route
                                    if (this.LoadBitmap(activeTrace.UnregisterView.Hosts) != null) // Found one
                                        check = false;
                                }

                                if (check)
                                {
                                    if (!activeTrace.UncheckGroup)
                                    {
                                        traceNextNode = true;
                                    }
                                }

                                if (!traceNextNode)
                                {
                                    // Repeat guard: at most once per 15 seconds of trace time, up
                                    // to four recent traces are compared with this one.
                                    TimeSpan sinceRepeatCheck = activeTrace.Trace.TraceDatime - this._lastRepeatCheck;
                                    if (sinceRepeatCheck.TotalSeconds >= 15.0) // Check to stop if repeated
                                    {
                                        // If all four share these hosts and none reached the
                                        // target, the trace extends, provided UncheckGroup is not
                                        // set, and the 15-second window restarts.
                                        var recentMatches = this.ReducePlugin(activeTrace.Trace.TraceDatime, 4);
                                        if (recentMatches.Count >= 4 && recentMatches.All(t => t.ReduceMethod.Hosts.HasSameHosts(activeTrace.UnregisterView.Hosts) && !t.TargetPositionerResponded)) // We have four recent matches return before the target
                                        {
                                            if (!activeTrace.UncheckGroup)
                                            {
                                                this._lastRepeatCheck = activeTrace.Trace.TraceDatime;
                                                traceNextNode = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }



                        // Refused packets override every reason above to extend.
                        if (activeTrace.PacketsWereRefused)
                            traceNextNode = false; // too risky to send more

                        // Extension happens only while Results is shorter than keywordsList. A
                        // trailing target host is removed first so deeper hops can be added.
                        if (traceNextNode && (int)DeploymentTable.ReduceMethod(activeTrace.Results) < ClientTable.keywordsList)
                        {
                            // This will fire off  target probe and trace packet again at a larger hop count
                            if (activeTrace.UnregisterView.Hosts.LastHost == this._hostsMgr.TargetHost)
                                activeTrace.UnregisterView.Hosts.Remove(activeTrace.UnregisterView.Hosts.LastHopNumber);

                            // How many hops should we trace? (5 is a reasonable max).
                            int goHowFar = Math.Min(5, ClientTable.keywordsList - (int)DeploymentTable.ReduceMethod(activeTrace.Results) + 1);
                            // Sends min(5, keywordsList − L + 1) packets starting at hop L, where
                            // L is the current Results length. For example, with keywordsList two
                            // above L, three packets go to hops L, L+1 and L+2. These use the
                            // configured InterHopDelay, never the launch override.
                            PacketInformation[] mtps = BitmapContext.ReduceMethod(goHowFar);
                            CollectorSettings settings = this._getSettings();

                            for (ushort i = 0; i < goHowFar; i++)
                            {
                                mtps[i] = new PacketInformation(this._collectorID, packetInformation.TraceDateTime, this._hostsMgr.TargetHost.IPAddress, settings.PingTypeID, (ushort)((int)DeploymentTable.ReduceMethod(activeTrace.Results) + i), settings.PacketSize, settings.Timeout, settings.InterHopDelay, settings.TosDSCPHeaderByte, settings.GetCargoValue(), settings.AllowPacketFragmentation) { GeneratorSettings = settings.PacketGenSettings };
                            }

                            activeTrace.HidePage(goHowFar);

                            this._traceMgr.TestDirectory(mtps);
                        }

                        // Target reached- stop trace
                        else
                        {
                            // Completion without a known target hop: the target is placed after
                            // the last host unless it is already last. For example, a last host at
                            // hop 9 puts the target at hop 10. Its latency is then filled from the
                            // probe result.
                            if (!activeTrace.ClearOutline)
                            {
                                activeTrace.Trace.TargetPositionerResponded = false; // We didn't really reach the dest

                                ushort targetHop;
                                if (activeTrace.UnregisterView.Hosts.LastHost == this._hostsMgr.TargetHost)
                                {
                                    targetHop = activeTrace.UnregisterView.Hosts.LastHopNumber;
                                }
                                else
                                {
                                    targetHop = (ushort)(activeTrace.UnregisterView.Hosts.LastHopNumber + 1);
                                    activeTrace.UnregisterView.Hosts.Set(targetHop, this._hostsMgr.TargetHost);
                                    activeTrace.LoadBitmap();
                                }

                                activeTrace.IncreaseActivity[targetHop] = activeTrace.TargetProbeResult; // Fill it in or later matching will fail
                                activeTrace.TargetPositioningHop = targetHop;
                                completedHop = targetHop;
                                // Makes sure the target hop is reported, even if an earlier branch
                                // had turned reporting off.
                                needMoreResults = true;
                            }
                            activeTrace.UnregisterView.Hosts.FixDuplicateOrdering(); // Ensure ascending order

                            // Flushes accepted results for hops below the target hop.
                            UnregisterView(activeTrace, activeTrace.TargetPositioningHop, ref hopReports);

                            // We may have a better route
                            var bestRoute = LoadBitmap(activeTrace.UnregisterView.Hosts); // Found one
                            // A richer matching recent route replaces the trace's route before the
                            // route is stored.
                            if (bestRoute != null)
                            {
                                activeTrace.Trace.ReduceMethod = PartitionEventArgs.UncheckGroup(bestRoute); // Found a better matching route, becomes owner
                                activeTrace.LoadBitmap();
                            }

                            // Create a route info object and add it to the pile.
                            bool alreadyExisted;
                            // Stores the route, or finds an equal one already stored.
                            // CreatedNewRoute records which happened and is passed to the
                            // UpdateMemory event.
                            PartitionEventArgs routeInfo = this._entities.Routes.LoadBitmap(activeTrace.UnregisterView, out alreadyExisted);
                            activeTrace.CreatedNewRoute = !alreadyExisted;
                            activeTrace.Trace.ReduceMethod = routeInfo;
                            activeTrace.Trace.IsComplete = true;

                            ClientTable removedTrace;
                            // Removed under the lock, so later packets for this trace time return
                            // at the lookup.
                            bool removed = this._concurrentTraces.TryRemove(packetInformation.TraceDateTime, out removedTrace);

                            trace = activeTrace.Trace;

                        }
                    } // Need More Results
                }

                // Runs outside the lock, after all trace state has been updated.
                hopReports?.ForEach(this.CleanFile); // Let the GUI know about hosts that replied a second time

                // *** Return the results
                if (trace != null)
                {
                    // Moves the delivered route to the most-recent end of _recentRoutes before the
                    // events fire.
                    SplitClient(trace.ReduceMethod);

                    // Return the trace results to the app.  
                    UncheckGroup?.Invoke(this, trace);

                    // Entire trace (route info and latency)
                    UpdateMemory?.Invoke(trace, activeTrace.CreatedNewRoute);
                }


                // Sends the single per-hop event for completedHop. Branches that set
                // needMoreResults to false skip it.
                if (needMoreResults)
                {
                    DisconnectLine(activeTrace.Trace, completedHop);
                }
            }
            catch (Exception ex)
            {
                // As in ClearTemplate, exceptions are reported through the event and not rethrown.
                this.ReduceMethod(ex);
            }
        }

        /// <summary>
        /// Pushes the trace's current target hop to the trace manager, keyed by collector and trace
        /// time, then applies it to the trace itself.
        /// </summary>
        private void TestDirectory(ClientTable trace)
        {
            ushort correctTargetHop = trace.TargetPositioningHop;

            this._traceMgr.UncheckGroup(this._collectorID, trace.Trace.TraceDatime, correctTargetHop);

            trace.TestDirectory(correctTargetHop);
        }



        // given a set of routeHosts find a matching route, but prefer matches with the most route info
        private PartitionEventArgs LoadBitmap(Seldevel.Model.RouteHosts routeHosts)
        {
            // bestCount starts at the input's own responsive host count, so only strictly richer
            // routes win, and ties keep the earlier list entry. For example, with input 5 and
            // candidates 5, 7 and 7, the first 7 wins. With no winner, WindowLayout.keywordsList
            // is returned.
            lock (this._recentRoutes)
            {
                var bestRoute = WindowLayout.keywordsList;

                // Scan potential matches
                int bestCount = routeHosts.ResponsiveHosts;
                foreach (var r in this._recentRoutes)
                {
                    if (r.Hosts.Matches(routeHosts))
                    {
                        int count = r.Hosts.ResponsiveHosts;
                        if (count > bestCount)
                        {
                            bestRoute = r;
                            bestCount = count;
                        }
                    }
                }

                return bestRoute;
            }
        }

        /// <summary>
        /// Keeps _recentRoutes in most-recently-used order without duplicates, comparing by
        /// reference. It is called outside the _entities lock, so it takes only the list lock.
        /// </summary>
        public void SplitClient(PartitionEventArgs route)
        {
            lock (this._recentRoutes) // Make sure it is not already there as last item
            {
                if (this._recentRoutes.Count > 0)
                {
                    // Already the newest entry, so the list is left unchanged.
                    if (this._recentRoutes[this._recentRoutes.Count - 1] == route) // Already the last route
                        return;
                }

                // Starts at Count − 2 because the last entry was checked above. At most one
                // earlier copy is removed.
                for (int i = this._recentRoutes.Count - 2; i >= 0; i--) // No point in checking the last item
                {
                    if (this._recentRoutes[i] == route)
                    {
                        this._recentRoutes.RemoveAt(i); // Remove the earlier dupe we will pu the latest at the end of the list
                        break;
                    }
                }

                this._recentRoutes.Add(route);
                // Caps the list at 100 by dropping from the front, which is the oldest end.
                while (this._recentRoutes.Count > 100)
                    this._recentRoutes.RemoveAt(0); // remove the oldest
            }
        }

        // Within lock. Return is most recent match. High load to check!
        private List<MenuList> ReducePlugin(DateTime when, int nr)
        {
            // Takes active traces selected by DiskSerializer.ReduceMethod against when, newest
            // first, up to nr of them. It then tops up from SampleSets, scanning newest first.
            var output = this._concurrentTraces.Where(a => DiskSerializer.ReduceMethod(a.Value.Trace.TraceDatime, when))
                .OrderByDescending(a => a.Value.Trace.TraceDatime).Take(nr).Select(a => a.Value.Trace).ToList();

            // Also scan the recorded traces until the required nr is found
            for (int i = this._entities.SampleSets.QuoteLine.Count - 1; i >= 0; i--)
            {
                // Stops as soon as nr traces have been collected from both sources.
                if (output.Count >= nr)
                    break;

                var trace = this._entities.SampleSets.QuoteLine[i];
                if (DiskSerializer.ReduceMethod(trace.TraceDatime, when))
                {
                    var lastInOutput = output.LastOrDefault();
                    if (lastInOutput != null)
                    {
                        // A recorded trace is added only if DiskSerializer.ReduceMethod also holds
                        // between its time and that of the last trace collected.
                        if (!DiskSerializer.ReduceMethod(trace.TraceDatime, lastInOutput.TraceDatime))
                            continue;
                    }
                    output.Add(trace);
                }
            }

            return output;
        }

        // MUST call in lock
        private void IncreaseAddin(ClientTable trace, PacketInformation packetInformation)
        {
            // Identified the target
            if (packetInformation.IsTargetIP)
                return;

            // Nothing to do here - Locator information
            if (packetInformation.IsTargetProbe)
                return;


            // Every other active trace whose Results slot for this hop exists and is still empty
            // may take this reply. Target and probe replies were filtered out above.
            foreach (var check in this._concurrentTraces.Values)
            {
                if (check != trace) // Skip the trace itself
                {
                    if ((int)DeploymentTable.ReduceMethod(check.Results) > packetInformation.Hop)
                    {
                        if (check.Results[(int)packetInformation.Hop] == null) // Not already set
                        {
                            if (packetInformation.IsTimeoutOrNotParticipating)
                            {
                                if (!check.UnregisterView.Hosts.HasHostAtHop(packetInformation.Hop)) // no existing path
                                {
                                    // A timeout fills an empty hop with EmptyHost only within that
                                    // trace's ReduceMethod hops. It does nothing more, because no
                                    // latency is written.
                                    if (check.ReduceMethod <= packetInformation.Hop)
                                        continue;

                                    check.UnregisterView.Hosts[packetInformation.Hop] = this._hostsMgr.EmptyHost;
                                    check.LoadBitmap();
                                    continue; // Can't do any more since latency has been cleared.
                                }
                            }

                            // The packet came from an intermediate node
                            bool match = true;
                            // Vetoed when the other trace already has a host at this hop and the
                            // reply is a timeout. Also vetoed when, at any shared hop, the two
                            // traces hold different host objects and EmulatorType.UncheckGroup is
                            // true for both addresses.
                            foreach (var hcheck in check.UnregisterView.Hosts)
                            {
                                if (hcheck.Key == packetInformation.Hop)
                                {
                                    if (packetInformation.IsTimeoutOrNotParticipating) // Don't stomp an existing value
                                    {
                                        match = false;
                                        break;
                                    }
                                }

                                AssistantDictionary mainMatch;
                                if (trace.UnregisterView.Hosts.TryGetHost(hcheck.Key, out mainMatch))
                                {
                                    // Stop clearing out if any of the recent hosts are different and don't have stop addresses
                                    if (!ReferenceEquals(mainMatch, hcheck.Value) && EmulatorType.UncheckGroup(mainMatch.IPAddress))
                                    {
                                        if (EmulatorType.UncheckGroup(hcheck.Value.IPAddress))
                                        {
                                            match = false;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (match) // Might be worth filling in the pot hole
                            {
                                // The reply host is adopted when the hop is empty, holds null, or
                                // holds a host that does not accept the reply address.
                                if (!check.UnregisterView.Hosts.HasHostAtHop(packetInformation.Hop) || check.UnregisterView.Hosts[packetInformation.Hop] == null || !check.UnregisterView.Hosts[packetInformation.Hop].UpdateMemory(packetInformation.ReplyAddress))
                                {
                                    List<AssistantDictionary> hosts = check.SplitClient(packetInformation.ReplyAddress);
                                    var host = this._hostsMgr.GetOrAddHost(String.Empty, packetInformation.ReplyAddress, String.Empty, hosts);
                                    check.UnregisterView.Hosts[packetInformation.Hop] = host;
                                    check.LoadBitmap();
                                    // After placing the host, the other trace is trimmed in the
                                    // same way as the replying trace, with LoadBitmap after each
                                    // change.
                                    check.UnregisterView.Hosts.RemoveHostsNotAtHop(host, packetInformation.Hop); // Remove any hops that have slipped in.
                                    check.LoadBitmap();
                                }
                            }
                        }
                    }
                }
            }
        }

        //  Send it
        private void DisconnectLine(MenuList trace, ushort completedHop)
        {
            // Without a control there is nowhere to send the event. A hop missing from the route
            // is also skipped, so a host is always found below.
            if (_control == null)
                return;

            if (trace.ReduceMethod.Hosts.HasHostAtHop(completedHop) == false)
                return;


            AssistantDictionary host = trace.ReduceMethod.Hosts[completedHop];

            // One event per reported hop, carrying host ID, hop number, interval, completion flag
            // and that hop's latency.
            ProjectInvoker et = new ProjectInvoker(this._collectorID, host.HostID, trace.TraceDatime);

            et.HopNumber = completedHop;
            et.TraceInterval = trace.TraceInterval;
            et.TraceComplete = trace.IsComplete;

            et.Latency = trace.HostLatencies[completedHop];

            int[] rh = trace.ReduceMethod.Hosts.GetHostIDs();
            // Route host IDs are attached only when PcitureContext.ReduceMethod passes for this
            // trace time and the route differs from the last one sent. Only then are
            // _lastTraceHostIDs and _lastTraceTime updated.
            if (PcitureContext.ReduceMethod(trace.TraceDatime, this._lastTraceTime)) // Reduce events per second to avoid routing changes being sent too quickly
            {
                if (GenerateFile(rh))
                {
                    et.RouteHosts = rh;
                    this._lastTraceHostIDs = et.RouteHosts;
                    this._lastTraceTime = trace.TraceDatime;
                }
            }

            // Invoked synchronously from HidePage, after the _entities lock has been released.
            this._control.Invoke(et);
        }

        #region FileChanged

        // Returns true if routeHostIDs is different than the current route
        private bool GenerateFile(int[] routeHostIDs)
        {
            // Reports a change when there is no earlier list or the lengths differ by
            // Bitmap.ReduceMethod. For example, [4, 7, 9] after [4, 7, 9] is unchanged, while [4,
            // 8, 9] is a change.
            if (this._lastTraceHostIDs == null || (int)Bitmap.ReduceMethod(this._lastTraceHostIDs) != (int)Bitmap.ReduceMethod(routeHostIDs))
                return true;

            for (int i = 0; i < (int)Bitmap.ReduceMethod(this._lastTraceHostIDs); i++)
            {
                if (this._lastTraceHostIDs[i] != routeHostIDs[i])
                    return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Adapter so hopReports can be passed straight to List.ForEach.
        /// </summary>
        private void CleanFile(ServerManager item)
        {
            DisconnectLine(item.Trace.Trace, item.Hop);
        }

        /// <summary>
        /// One queued per-hop report: UnregisterView fills these under the lock, and CleanFile
        /// sends them after it.
        /// </summary>
        private class ServerManager
        {
            public ushort Hop;
            public ClientTable Trace;
        }
    }
}
