/*
 * Runs repeated hop-by-hop traces towards a target host and turns their replies into routes and
 * per-hop reports. SelectPackage picks a starting hop count, registers a CommandSet in
 * pendingTraces, queues one packet per hop with the scheduler and, unless paused or stopped,
 * schedules its own next run through CleanIcon. AddPciture takes each reply, finds its entry by
 * trace time and records the hop result. It copies what it learned into other pending traces, then
 * either queues up to five more hops or completes the trace. Route and entry changes happen under
 * a lock on targetData, while recentRoutes has its own lock. Events and reports fire after the
 * targetData lock is released.
 */
namespace IxdaRex {
	public class ConditionScope {
		/// <summary>
		/// Pairs a hop with its entry, so CommitHopResults can queue hop reports under the lock and
		/// AddPciture can send them after the lock is released.
		/// </summary>
		private class StoreOptions {
			public ushort Hop;

			public CommandSet Entry;
		}

		/// <summary>
		/// Receives every exception caught in SelectPackage and AddPciture; those methods do not
		/// rethrow.
		/// </summary>
		public event System.Action<System.Exception> SplitSymbol;

		public event System.EventHandler<MenuSite> LoadConnection;

		/// <summary>
		/// Invoked with the completed trace and whether storing its route created a new one.
		/// </summary>
		public event VectorList RegisterIcon;

		/// <summary>
		/// Called at the start of each trace with its time and interval, outside the targetData
		/// lock.
		/// </summary>
		public FileSet bdu;

		/// <summary>
		/// Receives one ActivityCollection per reported hop; while it is null, ReportHop returns at
		/// once.
		/// </summary>
		public EmulatorSet bdv;

		private System.Func<Seldevel.Controller.CollectorSettings> getSettings;

		private PaneDictionary targetData;

		private Seldevel.Model.Hosts hosts;

		private ActivityScope scheduler;

		private string collectorId;

		/// <summary>
		/// Routes ordered from oldest to most recently used, capped at 100 by SearchComponent and
		/// locked on itself. The list comes from the caller, who may hold the same instance.
		/// </summary>
		private readonly System.Collections.Generic.List<AssistantSite> recentRoutes;

		private System.Func<Seldevel.Controller.CollectorStatus> getStatus;

		private System.Func<System.TimeSpan> getTraceInterval;

		/// <summary>
		/// Traces still collecting replies, keyed by trace start time in UTC. An entry leaves only
		/// when a reply marks it ignored or the trace completes. TryAdd keeps an existing entry
		/// with the same key.
		/// </summary>
		private System.Collections.Concurrent.ConcurrentDictionary<System.DateTime, CommandSet> pendingTraces = new System.Collections.Concurrent.ConcurrentDictionary<System.DateTime, CommandSet>();

		/// <summary>
		/// Trace time of the last extension forced by repeated unchanged routes; forced extensions
		/// are at least 15 seconds apart.
		/// </summary>
		private System.DateTime lastRerouteTime = System.DateTime.UtcNow;

		/// <summary>
		/// Set for the first trace only; CreateTrace clears it.
		/// </summary>
		private bool isFirstTrace = true;

		/// <summary>
		/// Host IDs last attached to a report, and the trace time they came from; RouteHostsChanged
		/// compares new IDs against these.
		/// </summary>
		private int[] lastRouteHosts;

		private System.DateTime lastRouteHostsTime;

		/// <summary>
		/// Once set, SelectPackage no longer schedules a next run. Packets already queued and their
		/// replies are still handled.
		/// </summary>
		private bool stopped;

		/// <summary>
		/// Stores the collaborators only; childData is not kept.
		/// </summary>
		public ConditionScope(PaneDictionary wrapperCount, Seldevel.Model.Hosts addressAvailable, System.Collections.Generic.List<AssistantSite> lockDisposed, ActivityScope containerList, string activeVersion, System.Func<System.TimeSpan> previousId, System.Func<Seldevel.Controller.CollectorStatus> reasonCount, System.Func<Seldevel.Controller.CollectorSettings> colorLength, System.Threading.CancellationToken childData) {
			getStatus = reasonCount;
			getTraceInterval = previousId;
			recentRoutes = lockDisposed;
			targetData = wrapperCount;
			scheduler = containerList;
			collectorId = activeVersion;
			getSettings = colorLength;
			hosts = addressAvailable;
		}

		public void SelectVector() {
			stopped = true;
		}

		/// <summary>
		/// Rejects non-UTC times, since trace times also serve as pendingTraces keys. The trace is
		/// flagged first for this instance's first trace or when forceFirst is set.
		/// </summary>
		private MenuSite CreateTrace(AssistantSite route, System.DateTime traceTime, System.TimeSpan interval, bool forceFirst = false) {
			if (traceTime.Kind != System.DateTimeKind.Utc) {
				throw new System.Exception(string.Format(MemoryTree.SplitSymbol(71480), traceTime.Kind));
			}
			MenuSite result = new MenuSite(isFirstTrace || forceFirst, traceTime, interval, route);
			isFirstTrace = false;
			return result;
		}

		/// <summary>
		/// wrapperCount is the inter-hop delay used when the check on settings.InterHopDelay at the
		/// timeout step holds. addressAvailable forces the first-trace flag, and lockDisposed is
		/// the scheduled time, compared with now.
		/// </summary>
		public void SelectPackage(System.TimeSpan wrapperCount, bool addressAvailable, System.DateTime lockDisposed) {
			try {
				Seldevel.Controller.CollectorSettings settings = getSettings();
				bool late = false;
				// Compares the gap between now and the scheduled time with ten seconds; a late run
				// is also flagged as a first trace.
				if (DockingPaneLoader.SplitSymbol(LineAttribute.SplitSymbol(System.DateTime.UtcNow, lockDisposed), System.TimeSpan.FromSeconds(10.0))) {
					late = true;
				}
				Seldevel.PacketGenerator.PacketInformation[] packets = null;
				System.DateTime utcNow = System.DateTime.UtcNow;
				MenuSite trace;
				AssistantSite route;
				AssistantSite prev = ActivityService.wrapperCount;
				int hopCount = 0;
				bool atMaxHops = false;
				System.TimeSpan timeout;
				lock (targetData) {
					AssistantSite lastRoute = ActivityService.wrapperCount;
					// A pending trace that has DeleteAddin set gives the start: its target hop
					// plus one. Dictionary order is not defined, so the first such entry found
					// wins.
					foreach (System.Collections.Generic.KeyValuePair<System.DateTime, CommandSet> item in pendingTraces) {
						if (item.Value.DeleteAddin) {
							hopCount = item.Value.TargetPositioningHop + 1;
							break;
						}
					}
					if (hopCount == 0) {
						// Otherwise the newest complete sample decides: its last hop number plus
						// one. With no complete sample, the maximum plus one is used.
						for (int i = targetData.SampleSets.Count - 1; i >= 0; i--) {
							if (targetData.SampleSets.ChangeRegistry[i].SplitSymbol.IsComplete) {
								lastRoute = targetData.SampleSets.ChangeRegistry[i].SplitSymbol;
								hopCount = lastRoute.Hosts.LastHopNumber + 1;
								break;
							}
						}
						if (hopCount == 0) {
							hopCount = CommandSet.wrapperCount + 1;
						}
					}
					// Clamps to the maximum plus one. For example, with a maximum of 30 and a last
					// hop of 40, hopCount becomes 31 and atMaxHops becomes true.
					hopCount = System.Math.Min(hopCount, CommandSet.wrapperCount + 1);
					atMaxHops = hopCount == CommandSet.wrapperCount + 1;
					// With no complete sample, the newest sample still supplies the base route,
					// complete or not.
					if (lastRoute == null && targetData.SampleSets.Count > 0) {
						lastRoute = targetData.SampleSets.ChangeRegistry[targetData.SampleSets.Count - 1].SplitSymbol;
					}
					if (lastRoute != null) {
						prev = lastRoute;
						// The new trace starts from a copy of the previous route, or from an empty
						// route when there is none.
						route = AssistantSite.LoadConnection(prev);
					} else {
						route = new AssistantSite();
					}
					packets = StoreTable.SplitSymbol(hopCount);
					trace = CreateTrace(route, utcNow, getTraceInterval(), addressAvailable || late);
				}
				if (bdu != null) {
					bdu(new GroupInvoker
					{
						TraceDatime = trace.TraceDatime,
						TraceInterval = trace.TraceInterval
					});
				}
				// The entry must exist before packets are queued, because AddPciture ignores
				// replies whose trace time has no pending entry.
				pendingTraces.TryAdd(trace.TraceDatime, new CommandSet(trace, prev, (ushort)SolutionScope.SplitSymbol(packets), atMaxHops));
				timeout = (MenuItemFactory.SplitSymbol(settings.InterHopDelay, System.TimeSpan.Zero) ? wrapperCount : settings.InterHopDelay);
				// Each packet carries its index as the hop number; slot 0 is then marked as the
				// target probe.
				for (ushort hop = 0; hop < (int)SolutionScope.SplitSymbol(packets); hop++) {
					packets[hop] = new Seldevel.PacketGenerator.PacketInformation(collectorId, trace.TraceDatime, hosts.TargetHost.IPAddress, settings.PingTypeID, hop, settings.PacketSize, settings.Timeout, timeout, settings.TosDSCPHeaderByte, settings.GetCargoValue(), settings.AllowPacketFragmentation) {
						GeneratorSettings = settings.PacketGenSettings
					};
				}
				packets[0].MakeTargetProbe();
				scheduler.ListPane(packets);
				// The next run starts from CleanIcon's time plus one trace interval and carries
				// the chosen hop count forward.
				if (getStatus() != Seldevel.Controller.CollectorStatus.Paused && !stopped) {
					DeviceResolver deviceResolver = CleanIcon(false);
					deviceResolver.MostRecentHopCount = hopCount;
					deviceResolver.When += getTraceInterval()
						.Ticks;
					scheduler.SelectVector(deviceResolver);
				}
			} catch (System.Exception ex) {
				SplitSymbol.Invoke(ex);
			}
		}

		/// <summary>
		/// Builds the schedule item that calls SelectPackage back. ForcePausedTreshold is taken
		/// from now and three trace intervals, so a 10-second interval gives 30 seconds.
		/// </summary>
		public DeviceResolver CleanIcon(bool wrapperCount)
		{
			return new DeviceResolver
			{
				IsStartTrace = wrapperCount,
				Callback = SelectPackage,
				CollectorID = collectorId,
				TraceInterval = getTraceInterval(),
				MostRecentHopCount = CommandSet.wrapperCount,
				When = PartitionDictionary.SplitSymbol(),
				ForcePausedTreshold = ContextStream.SplitSymbol(System.DateTime.UtcNow, System.TimeSpan.FromMilliseconds(getTraceInterval().TotalMilliseconds * 3.0))
			};
		}

		/// <summary>
		/// Walks hops 1 through lastHop - 1, staying within the Results count. A hop qualifies when
		/// it has a reply whose latency passes PackageService.RegisterIcon, and it either has no
		/// stored value or its stored value passes PackageService.SelectPackage. Each qualifying
		/// hop gets the empty host if it has no host, takes the reply latency, and is queued for
		/// reporting. pending is created only when needed, and is passed by ref so the caller sees
		/// the new list.
		/// </summary>
		private void CommitHopResults(CommandSet entry, ushort lastHop, ref System.Collections.Generic.List<StoreOptions> pending)
		{
			for (ushort hop = 1;
			(int)hop < (int)lastHop && (int)hop < (int)Component.SplitSymbol(entry.Results);
			hop = (ushort)(hop + 1)) {
				if (entry.Results[(int)hop] != null && PackageService.RegisterIcon(entry.Results[(int)hop].edx) && (!entry.CleanIcon.ContainsKey(hop) || PackageService.SelectPackage(entry.CleanIcon[hop]))) {
					if (!entry.ClearStream.Hosts.HasHostAtHop(hop)) {
						entry.ClearStream.Hosts.Set(hop, hosts.EmptyHost);
						entry.UnregisterBitmap();
					}
					entry.CleanIcon[hop] = entry.Results[(int)hop].edx;
					if (pending == null) {
						pending = new System.Collections.Generic.List<StoreOptions>();
					}
					pending.Add(new StoreOptions
					{
						Hop = hop,
						Entry = entry
					});
				}
			}
		}

		public void AddPciture(Seldevel.PacketGenerator.PacketInformation wrapperCount)
		{
			bool? sameRoute = null;
			try {
				CommandSet entry = VectorType.wrapperCount;
				System.Collections.Generic.List<StoreOptions> pending = ClientTable.wrapperCount;
				ushort reportHop = wrapperCount.Hop;
				bool report = true;
				MenuSite completedTrace = TemplateInvoker.wrapperCount;
				lock (targetData) {
					// Replies for unknown trace times are dropped, for example late replies to a
					// trace that has already completed.
					if (!pendingTraces.TryGetValue(wrapperCount.TraceDateTime, out entry))
						return;
					if (wrapperCount.IsIgnore) {
						pendingTraces.TryRemove(entry.Trace.TraceDatime, out var _);
						return;
					}
					// The trace joins the sample sets on its first accepted reply, and only once.
					if (!entry.AddedToEntities) {
						targetData.SampleSets.ResolveAssembly(entry.Trace);
						entry.AddedToEntities = true;
					}
					entry.PacketsWereRefused |= wrapperCount.IsNotParticipating;
					// The target probe fills slot 0. A reply for a hop at or beyond the Results
					// count is dropped before anything else changes.
					if (wrapperCount.IsTargetProbe) {
						entry.Results[0] = new CommandSet.ComponentSite
						{
							wrapperCount = wrapperCount.ReplyAddress,
							edx = wrapperCount.Latency
						};
					} else {
						if ((int)Component.SplitSymbol(entry.Results) <= wrapperCount.Hop)
							return;
						entry.Results[(int)wrapperCount.Hop] = new CommandSet.ComponentSite
						{
							wrapperCount = wrapperCount.ReplyAddress,
							edx = wrapperCount.Latency
						};
					}
					if (wrapperCount.IsTargetProbe) {
						// The probe result is the latency only if the reply came from the target
						// IP. It is reported at once only when the target hop is already known;
						// otherwise it waits for the trace to finish.
						if (wrapperCount.IsTargetIP) {
							entry.TargetProbeResult = wrapperCount.Latency;
						} else {
							entry.TargetProbeResult = PackageService.bal;
						}
						if (entry.DeleteAddin) {
							entry.CleanIcon[entry.TargetPositioningHop] = entry.TargetProbeResult;
							reportHop = entry.TargetPositioningHop;
						} else {
							report = false;
						}
					} else if (wrapperCount.IsTimeoutOrNotParticipating) {
						// A timeout at or below entry.SplitSymbol puts the empty host at that hop
						// if the hop has none. A timeout above it is stored but not reported.
						if (wrapperCount.Hop <= entry.SplitSymbol) {
							if (!entry.ClearStream.Hosts.HasHostAtHop(wrapperCount.Hop)) {
								entry.ClearStream.Hosts.Set(wrapperCount.Hop, hosts.EmptyHost);
								entry.UnregisterBitmap();
							}
							entry.CleanIcon[wrapperCount.Hop] = wrapperCount.Latency;
						} else {
							report = false;
						}
					} else {
						if (wrapperCount.Hop == entry.SplitSymbol) {
							// A reply at hop entry.SplitSymbol commits the hops below it.
							CommitHopResults(entry, entry.SplitSymbol, ref pending);
						}
						if (wrapperCount.IsTargetIP) {
							// A target reply at a hop later than an earlier hop that already
							// answered from the target address, or later than the known target
							// hop, is not reported.
							for (int i = 1; i < (int)Component.SplitSymbol(entry.Results); i++) {
								if (entry.Results[i] != null && entry.Results[i].wrapperCount.Equals(wrapperCount.TargetAddress) && i < wrapperCount.Hop) {
									report = false;
									break;
								}
							}
							if (!report || wrapperCount.Hop > entry.TargetPositioningHop) {
								report = false;
							} else {
								// This hop becomes the target hop. The target is placed here,
								// removed from other hops, and the hosts after this hop are
								// dropped.
								entry.TargetPositioningHop = wrapperCount.Hop;
								entry.Trace.TargetPositionerResponded = true;
								entry.ClearStream.Hosts[wrapperCount.Hop] = hosts.TargetHost;
								entry.ClearStream.Hosts.RemoveHostsNotAtHop(hosts.TargetHost, wrapperCount.Hop);
								entry.ClearStream.Hosts.ShortenToHop(wrapperCount.Hop);
								if (entry.DoingRouteDiscovery) {
									AnnounceTargetHop(entry);
								}
								entry.UnregisterBitmap();
								if (!entry.SelectPackage) {
									report = false;
								} else {
									entry.CleanIcon[wrapperCount.Hop] = entry.TargetProbeResult;
								}
							}
						} else if (!entry.ClearStream.Hosts.HasHostAtHop(wrapperCount.Hop) || !entry.ClearStream.Hosts[wrapperCount.Hop].RegisterIcon(wrapperCount.ReplyAddress)) {
							// The reply address is new for this hop. A trial copy of the hosts
							// with this address is matched against recent routes, and a known
							// route with more responsive hosts replaces the trace's route.
							Seldevel.Model.RouteHosts routeHosts = entry.ClearStream.Hosts.Copy();
							routeHosts[wrapperCount.Hop] = new ServerInvoker(string.Empty, wrapperCount.ReplyAddress, MenuItemResolver.wrapperCount) {
								HostID = 1
							};
							AssistantSite knownRoute = FindBestKnownRoute(routeHosts);
							if (knownRoute != null) {
								entry.Trace.SplitSymbol = AssistantSite.LoadConnection(knownRoute);
								entry.UnregisterBitmap();
							}
							// If the adopted route still lacks this address at this hop, the host
							// is looked up or added and placed there.
							if (knownRoute == null || !entry.ClearStream.Hosts.TryGetHost(wrapperCount.Hop, out var knownHost) || !knownHost.RegisterIcon(wrapperCount.ReplyAddress)) {
								System.Collections.Generic.List<ServerInvoker> source = entry.SearchComponent(wrapperCount.ReplyAddress);
								ServerInvoker orAddHost = hosts.GetOrAddHost(string.Empty, wrapperCount.ReplyAddress, string.Empty, source);
								entry.ClearStream.Hosts[wrapperCount.Hop] = orAddHost;
								entry.ClearStream.Hosts.RemoveHostsNotAtHop(orAddHost, wrapperCount.Hop);
								entry.CleanIcon[wrapperCount.Hop] = wrapperCount.Latency;
								entry.UnregisterBitmap();
							} else {
								entry.CleanIcon[wrapperCount.Hop] = wrapperCount.Latency;
							}
						} else {
							entry.CleanIcon[wrapperCount.Hop] = wrapperCount.Latency;
						}
					}
					PropagateHop(entry, wrapperCount);
					if (entry.RegisterIcon) {
						bool extend = false;
						// The trace is extended when the target has not been located and the last
						// host is not the target.
						if (!entry.DeleteAddin && !entry.LoadConnection && (object)entry.ClearStream.Hosts.LastHost != (object)hosts.TargetHost) {
							extend = true;
						}
						if (!extend && !PackageService.RegisterIcon(entry.TargetProbeResult) && !entry.DeleteAddin) {
							if ((object)entry.MatchingRoute == null) {
								PartitionScope.SplitSymbol(ref sameRoute);
							} else {
								sameRoute = entry.MatchingRoute.Hosts.HasSameHosts(entry.ClearStream.Hosts);
							}
							// A route that differs from MatchingRoute and matches no recent route
							// also forces extension.
							bool routeUnknown = !sameRoute.GetValueOrDefault() && FindBestKnownRoute(entry.ClearStream.Hosts) == null;
							if (routeUnknown && !entry.LoadConnection) {
								extend = true;
							} else {
								System.TimeSpan timeSpan = LineAttribute.SplitSymbol(entry.Trace.TraceDatime, lastRerouteTime);
								// Otherwise extension waits until 15 seconds have passed since the
								// last forced one. It then also needs four earlier traces that all
								// had these same hosts and in none of which the target responded.
								if (timeSpan.TotalSeconds >= 15.0) {
									System.Collections.Generic.List<MenuSite> recentTraces = GetRecentTraces(entry.Trace.TraceDatime, 4);
									if (recentTraces.Count >= 4 && System.Linq.Enumerable.All(recentTraces, recentTrace => recentTrace.SplitSymbol.Hosts.HasSameHosts(entry.ClearStream.Hosts) && !recentTrace.TargetPositionerResponded) && !entry.LoadConnection) {
										lastRerouteTime = entry.Trace.TraceDatime;
										extend = true;
									}
								}
							}
						}
						// A trace with refused packets is never extended.
						if (entry.PacketsWereRefused) {
							extend = false;
						}
						// Extension continues only while the Results count is below the maximum. A
						// trailing target host is removed first.
						if (extend && (int)Component.SplitSymbol(entry.Results) < CommandSet.wrapperCount) {
							if ((object)entry.ClearStream.Hosts.LastHost == (object)hosts.TargetHost) {
								entry.ClearStream.Hosts.Remove(entry.ClearStream.Hosts.LastHopNumber);
							}
							// Adds up to five hops, numbered from the current Results count
							// onwards. With a maximum of 30 and a count of 28, min(5, 3) gives 3
							// hops: 28, 29 and 30.
							int extraHops = System.Math.Min(5, CommandSet.wrapperCount - (int)Component.SplitSymbol(entry.Results) + 1);
							Seldevel.PacketGenerator.PacketInformation[] packetInformations = StoreTable.SplitSymbol(extraHops);
							Seldevel.Controller.CollectorSettings settings = getSettings();
							for (ushort i = 0;
							(int)i < extraHops;
							i = (ushort)(i + 1)) {
								packetInformations[(int)i] = new Seldevel.PacketGenerator.PacketInformation(collectorId, wrapperCount.TraceDateTime, hosts.TargetHost.IPAddress, settings.PingTypeID, (ushort)((int)Component.SplitSymbol(entry.Results) + i), settings.PacketSize, settings.Timeout, settings.InterHopDelay, settings.TosDSCPHeaderByte, settings.GetCargoValue(), settings.AllowPacketFragmentation) {
									GeneratorSettings = settings.PacketGenSettings
								};
							}
							entry.AddPciture(extraHops);
							scheduler.ListPane(packetInformations);
						} else {
							// If no target reply fixed the hop, the target is placed after the
							// last host, or the existing last target is reused, and given the
							// probe result.
							if (!entry.DeleteAddin) {
								entry.Trace.TargetPositionerResponded = false;
								ushort targetHop;
								if ((object)entry.ClearStream.Hosts.LastHost == (object)hosts.TargetHost) {
									targetHop = entry.ClearStream.Hosts.LastHopNumber;
								} else {
									targetHop = (ushort)(entry.ClearStream.Hosts.LastHopNumber + 1);
									entry.ClearStream.Hosts.Set(targetHop, hosts.TargetHost);
									entry.UnregisterBitmap();
								}
								entry.CleanIcon[targetHop] = entry.TargetProbeResult;
								entry.TargetPositioningHop = targetHop;
								reportHop = targetHop;
								report = true;
							}
							entry.ClearStream.Hosts.FixDuplicateOrdering();
							CommitHopResults(entry, entry.TargetPositioningHop, ref pending);
							AssistantSite bestRoute = FindBestKnownRoute(entry.ClearStream.Hosts);
							if (bestRoute != null) {
								entry.Trace.SplitSymbol = AssistantSite.LoadConnection(bestRoute);
								entry.UnregisterBitmap();
							}
							// Storing the route returns the instance to keep. used = false means a
							// new route was created.
							AssistantSite storedRoute = targetData.Routes.UnregisterBitmap(entry.ClearStream, out var used);
							entry.CreatedNewRoute = !used;
							entry.Trace.SplitSymbol = storedRoute;
							entry.Trace.IsComplete = true;
							pendingTraces.TryRemove(wrapperCount.TraceDateTime, out var _);
							completedTrace = entry.Trace;
						}
					}
				}
				// Reports and events run after the lock is released, so handlers do not run while
				// targetData is held.
				pending?.ForEach(ReportPendingHop);
				if (completedTrace != null) {
					SearchComponent(completedTrace.SplitSymbol);
					LoadConnection?.Invoke(this, completedTrace);
					RegisterIcon?.Invoke(completedTrace, entry.CreatedNewRoute);
				}
				if (report) {
					ReportHop(entry.Trace, reportHop);
				}
			} catch (System.Exception ex) {
				SplitSymbol.Invoke(ex);
			}
		}

		/// <summary>
		/// Tells the scheduler the target hop for this trace, then passes it to the entry.
		/// </summary>
		private void AnnounceTargetHop(CommandSet entry) {
			ushort targetPositioningHop = entry.TargetPositioningHop;
			scheduler.LoadConnection(collectorId, entry.Trace.TraceDatime, targetPositioningHop);
			entry.ListPane(targetPositioningHop);
		}

		/// <summary>
		/// Returns the recent route that matches and has strictly more responsive hosts than
		/// routeHosts, keeping the first on ties. With no such route, it returns the initial value
		/// that callers test against null.
		/// </summary>
		private AssistantSite FindBestKnownRoute(Seldevel.Model.RouteHosts routeHosts) {
			lock (recentRoutes) {
				AssistantSite result = ActivityService.wrapperCount;
				int bestResponsive = routeHosts.ResponsiveHosts;
				foreach (AssistantSite item in recentRoutes) {
					if (item.Hosts.Matches(routeHosts)) {
						int responsiveHosts = item.Hosts.ResponsiveHosts;
						if (responsiveHosts > bestResponsive) {
							result = item;
							bestResponsive = responsiveHosts;
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Moves the route to the end of the most-recently-used list, comparing by reference.
		/// Nothing happens if it is already last. The oldest routes are dropped beyond 100.
		/// </summary>
		public void SearchComponent(AssistantSite wrapperCount)
		{
			lock (recentRoutes) {
				if (recentRoutes.Count > 0) {
					if ((object)recentRoutes[recentRoutes.Count - 1] == wrapperCount) {
						return;
					}
				}
				for (int i = recentRoutes.Count - 2; i >= 0; i--) {
					if ((object)recentRoutes[i] == wrapperCount) {
						recentRoutes.RemoveAt(i);
						break;
					}
				}
				recentRoutes.Add(wrapperCount);
				while (recentRoutes.Count > 100) {
					recentRoutes.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// Takes the newest pending traces that pass the comparison with before, up to count. It
		/// then fills the remaining places from the sample sets, newest first, adding only samples
		/// that pass the same comparison against before and against the last trace already listed.
		/// </summary>
		private System.Collections.Generic.List<MenuSite> GetRecentTraces(System.DateTime before, int count) {
			System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.DateTime, CommandSet>> source = System.Linq.Enumerable.Take(System.Linq.Enumerable.OrderByDescending(System.Linq.Enumerable.Where(pendingTraces, pair => MenuItemEditor.SplitSymbol(pair.Value.Trace.TraceDatime, before)), pair => pair.Value.Trace.TraceDatime), count);
			System.Collections.Generic.List<MenuSite> list = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(source, pair => pair.Value.Trace));
			for (int i = targetData.SampleSets.ChangeRegistry.Count - 1; i >= 0; i--) {
				if (list.Count >= count) {
					break;
				}
				MenuSite candidate = targetData.SampleSets.ChangeRegistry[i];
				if (MenuItemEditor.SplitSymbol(candidate.TraceDatime, before)) {
					MenuSite last = System.Linq.Enumerable.LastOrDefault(list);
					if (last == null || MenuItemEditor.SplitSymbol(candidate.TraceDatime, last.TraceDatime)) {
						list.Add(candidate);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Copies a non-target reply into other pending traces that have no result at this hop yet.
		/// A timeout only sets the empty host, and only below that trace's SplitSymbol.
		/// </summary>
		private void PropagateHop(CommandSet entry, Seldevel.PacketGenerator.PacketInformation packet) {
			if (packet.IsTargetIP || packet.IsTargetProbe) {
				return;
			}
			foreach (CommandSet other in pendingTraces.Values) {
				if ((object)other == (object)entry) {
					continue;
				}
				if ((int)Component.SplitSymbol(other.Results) <= packet.Hop || other.Results[(int)packet.Hop] != null)
					continue;
				if (packet.IsTimeoutOrNotParticipating && !other.ClearStream.Hosts.HasHostAtHop(packet.Hop)) {
					if (other.SplitSymbol > packet.Hop) {
						other.ClearStream.Hosts[packet.Hop] = hosts.EmptyHost;
						other.UnregisterBitmap();
					}
					continue;
				}
				bool consistent = true;
				// A trace is skipped when it already has a host at a timed-out hop, or when at any
				// shared hop both traces hold different hosts and both addresses pass
				// ProjectService.LoadConnection.
				foreach (System.Collections.Generic.KeyValuePair<ushort, ServerInvoker> host in other.ClearStream.Hosts) {
					if (host.Key == packet.Hop && packet.IsTimeoutOrNotParticipating) {
						consistent = false;
						break;
					}
					if (!entry.ClearStream.Hosts.TryGetHost(host.Key, out var ownHost) || (object)ownHost == (object)host.Value || !ProjectService.LoadConnection(ownHost.IPAddress) || !ProjectService.LoadConnection(host.Value.IPAddress)) {
						continue;
					}
					consistent = false;
					break;
				}
				if (consistent && (!other.ClearStream.Hosts.HasHostAtHop(packet.Hop) || other.ClearStream.Hosts[packet.Hop] == null || !other.ClearStream.Hosts[packet.Hop].RegisterIcon(packet.ReplyAddress))) {
					System.Collections.Generic.List<ServerInvoker> source = other.SearchComponent(packet.ReplyAddress);
					ServerInvoker serverInvoker = hosts.GetOrAddHost(string.Empty, packet.ReplyAddress, string.Empty, source);
					other.ClearStream.Hosts[packet.Hop] = serverInvoker;
					other.UnregisterBitmap();
					other.ClearStream.Hosts.RemoveHostsNotAtHop(serverInvoker, packet.Hop);
					other.UnregisterBitmap();
				}
			}
		}

		private void ReportHop(MenuSite trace, ushort hop)
		{
			// Reports nothing for hops that are not in the trace's route.
			if (bdv == null || !trace.SplitSymbol.Hosts.HasHostAtHop(hop)) {
				return;
			}
			ServerInvoker serverInvoker = trace.SplitSymbol.Hosts[hop];
			ActivityCollection activityCollection = new ActivityCollection(collectorId, serverInvoker.HostID, trace.TraceDatime);
			activityCollection.HopNumber = hop;
			activityCollection.TraceInterval = trace.TraceInterval;
			activityCollection.TraceComplete = trace.IsComplete;
			activityCollection.Latency = trace.HostLatencies[hop];
			int[] hostIDs = trace.SplitSymbol.Hosts.GetHostIDs();
			// Host IDs are attached only when they differ from the last IDs sent and the
			// trace-time check against the last send holds.
			if (ContextOptions.SplitSymbol(trace.TraceDatime, lastRouteHostsTime) && RouteHostsChanged(hostIDs)) {
				activityCollection.RouteHosts = hostIDs;
				lastRouteHosts = activityCollection.RouteHosts;
				lastRouteHostsTime = trace.TraceDatime;
			}
			bdv(activityCollection);
		}

		/// <summary>
		/// Returns true when no IDs have been sent yet, when the lengths differ, or when any
		/// element differs; for example, [3,5,7] against [3,5,8] gives true.
		/// </summary>
		private bool RouteHostsChanged(int[] routeHosts)
		{
			if (lastRouteHosts == null || (int)PageResolver.SplitSymbol(lastRouteHosts) != (int)PageResolver.SplitSymbol(routeHosts)) {
				return true;
			}
			for (int i = 0; (int)PageResolver.SplitSymbol(lastRouteHosts) > i; i++) {
				if (lastRouteHosts[i] != routeHosts[i]) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Adapts a queued pair to ReportHop so List.ForEach can use it.
		/// </summary>
		private void ReportPendingHop(StoreOptions pendingHop) {
			ReportHop(pendingHop.Entry.Trace, pendingHop.Hop);
		}
	}
}
