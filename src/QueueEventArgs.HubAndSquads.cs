using MagHubShared;
using MagHubShared.SessionSyncState;
using MagHubShared.Messaging.Messages.HubMessages;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Remoting;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Persistence;
using Seldevel.Settings;

namespace IxdaRex
{
	public partial class QueueEventArgs : RemotableService, IPingServer, IDisposable
	{
		public void ReplaceNode()
		{
			Seldevel.Settings.ServerSettings serverSettings = this.SettingStorage.GetServerSettings();
			Guid guid;
			// The squad GUID is created once and persisted, so later runs reopen the same squad
			// and lock name.
			if (string.IsNullOrEmpty(serverSettings.SentinelSquadGuid))
			{
				guid = Guid.NewGuid();
				serverSettings.SentinelSquadGuid = guid.ToString();
				this.SettingStorage.SaveServerSettings(serverSettings);
			}
			else
			{
				guid = Guid.Parse(serverSettings.SentinelSquadGuid);
			}
			ISquad squad = this.sessionDatabase.SquadStorage.LoadPackage(serverSettings.SentinelSquadGuid);
			if (squad == null)
			{
				squad = new Squad
				{
					Description = "(Licensed)",
					Guid = guid,
					CreatedTimestamp = DateTime.UtcNow
				};
				this.sessionDatabase.SquadStorage.UpdateMemory(squad);
			}
			// A named system semaphore with a count of one makes this squad GUID single-instance
			// across processes: the first process to take it holds it, and a second gets the
			// "already running" error.
			if (!Semaphore.TryOpenExisting("IxdaRex_SENTINEL_LOCK_SYNC_" + guid, out this.bgq))
			{
				this.bgq = new Semaphore(1, 1, "IxdaRex_SENTINEL_LOCK_SYNC_" + guid);
			}
			// Waits only 200 ms so a second instance fails fast instead of blocking startup; the
			// handle is released and nulled so no later code tries to release a slot it never
			// took.
			if (!this.bgq.WaitOne(200))
			{
				this.bgq.Dispose();
				this.bgq = null;
				if (this.bhb != null)
				{
					this.bhb(new Exception("Sentinel already running"));
				}
				return;
			}
			this.sentinelSquad = squad;
			// The running squad reads session files and saves its sessions through the service.
			if (squad is Squad runningSquad)
			{
				runningSquad.Storage = this.sessionDatabase.SquadStorage;
				runningSquad.Progress = this.OrderClient;
			}
			List<ISquadSession> list = this.sessionDatabase.SquadStorage.ClearOutline(squad.DbID).ToList<ISquadSession>();
			Dictionary<ISquadSession, ConditionAttribute> dictionary = new Dictionary<ISquadSession, ConditionAttribute>();
			foreach (ISquadSession squadSession in list)
			{
				try
				{
					// Every collector is configured before any is started; a failure on one
					// session skips only that session, and exceptions with an inner exception are
					// swallowed without reporting.
					ConditionAttribute conditionAttribute = this.InsertRegistry(squadSession.SessionID, false);
					if (conditionAttribute != null)
					{
						conditionAttribute.SetConfiguration(squadSession.ConfigID);
						conditionAttribute.SetTraceInterval(TimeSpan.FromMilliseconds((double)squadSession.TraceInterval));
						dictionary[squadSession] = conditionAttribute;
					}
				}
				catch (Exception ex)
				{
					if (ex.InnerException == null)
					{
						this.HideProcess(ex);
					}
				}
			}
			// Starting happens in a separate pass over a copy, so restore errors never leave half
			// the sessions running while the rest are still loading.
			foreach (KeyValuePair<ISquadSession, ConditionAttribute> keyValuePair in dictionary.ToList<KeyValuePair<ISquadSession, ConditionAttribute>>())
			{
				CollectorStatus collectorStatus = keyValuePair.Value.Start();
			}
		}

		public void SaveAction()
		{
			this.bgj = new EditorInvoker(DiskDictionary.aib, this.SettingStorage, this.bhz, new EmulatorLayout(this.TestTextFile), new FormTree(this.FormatToolbar));
			this.bgj.UncheckGroup += new Action<Exception>(this.InsertDirectory);
			this.bgj.UpdateMemory += new Action<Exception>(this.ChangeServer);
			this.bgj.SplitClient += new ActionHelper(this.CloseFile);
			this.bgj.IncreaseActivity += new Action<PcitureEditor>(this.CloseSymbol);
			this.bgj.ClearOutline += new Action<StreamConnectionResult, PcitureEditor>(this.IncreaseDirectory);
			this.bgj.HidePage += new Action<SentinelSessionSyncState[]>(this.ReduceComponent);
			this.bgj.UnregisterView += new Action<SentinelDeletedMessage>(this.ExtractAspect);
			this.bgj.TestDirectory += new Action<SessionDeletedMessage>(this.FindRegistry);
			this.bgj.LoadBitmap += new Action<SentinelDeletedMessage>(this.BatchBuildFile);
			this.bgj.ReducePlugin += new FunctionTree(this.QuoteSymbol);
			this.bgj.ReduceMethod += new DeviceOptions(this.EnableEditor);
			this.bgj.ClearTemplate += new Action(this.FreePlugin);
			this.bgj.LoadPackage += new Action<StreamConnectionResult>(this.CopyBuilder);
			this.bgj.IncreaseAddin += new DirectoryConverter(this.ProcessToolbar);
			this.bgj.DisconnectLine += new Action<LndRequestMessage>(this.UpdateLine);
			this.bgj.GenerateFile += new Action<LndStopMessage>(this.ReduceDrive);
			this.bgj.CleanFile += new Action<AdminSessionAppropriationMessage>(this.UncheckBitmap);
			this.bgj.AddOptions += new Action<LndDataMessage>(this.AttachTextFile);
			this.bgj.UseMagHubConfigUrlRequest += new Action<string, bool>(this.UseMagHubConfigUrl);
		}

		private MagnetoSessionSyncState[] FormatToolbar(string key)
		{
			// Stored sync states can lag the live collector, so each counter is raised to the
			// in-memory high-water mark and never lowered.
			MagnetoSessionSyncState[] array = (from c in this.sessionDatabase.ClearTemplate(key)
			select c.IncreaseAddin()).ToArray<MagnetoSessionSyncState>();
			for (int i = 0; i < array.Length; i++)
			{
				MagnetoSessionSyncState syncState = array[i];
				ConditionAttribute conditionAttribute = Collectors.Values.FirstOrDefault((ConditionAttribute c) => c.ReduceMethod() == syncState.SessionUniqueID);
				if (conditionAttribute != null)
				{
					// Both locks are taken in the order Hosts then Entities; other code taking
					// them should use the same order to avoid deadlock.
					lock (conditionAttribute.Hosts)
					{
						lock (conditionAttribute.Entities)
						{
							long unchangedID = conditionAttribute.Entities.Routes.UncheckGroup;
							if (syncState.LastRouteID < unchangedID)
							{
								syncState.LastRouteID = unchangedID;
							}
							long idleID = conditionAttribute.Entities.Comments.ReduceMethod;
							if (syncState.LastCommentUpdateID < idleID)
							{
								syncState.LastCommentUpdateID = idleID;
							}
							long persistedID = conditionAttribute.Hosts.LastUpdateNumber;
							if (syncState.LastHostUpdateID < persistedID)
							{
								syncState.LastHostUpdateID = persistedID;
							}
						}
					}
				}
			}
			return array;
		}

		private void AttachTextFile(LndDataMessage message)
		{
			foreach (LndDeviceData deviceData in message.LndDevices)
			{
				if (this.sentinelLndDeviceDataReceived != null)
				{
					this.sentinelLndDeviceDataReceived(new SentinelLndDeviceDataArgs
					{
						SentinelID = message.SentinelID,
						IP = deviceData.IP,
						Hostname = deviceData.Hostname,
						MacAddress = deviceData.MacAddress,
						MacVendorInfo = deviceData.MacVendorInfo,
						DiscoveryProtocols = deviceData.DiscoveryProtocols,
						Descriptions = deviceData.Descriptions,
						ResponseLatency = deviceData.ResponseLatency
					});
				}
			}
		}

		private void UpdateLine(LndRequestMessage request)
		{
			PcitureEditor pcitureEditor = this.bgj?.SearchSelection;
			if (pcitureEditor == null)
			{
				return;
			}
			lock (this.bid)
			{
				PcitureSettings pcitureSettings;
				// A repeated request GUID refreshes the existing discovery run instead of starting
				// a second one.
				if (this.bid.TryGetValue(request.RequestGuid, out pcitureSettings))
				{
					pcitureSettings.LoadPackage();
				}
				else
				{
					pcitureSettings = new PcitureSettings(request, pcitureEditor, this.bib());
					this.bid.Add(request.RequestGuid, pcitureSettings);
					// The run removes itself from the table when it ends, so a later request with
					// the same GUID starts fresh.
					pcitureSettings.ReduceMethod += delegate()
					{
						lock (this.bid)
						{
							this.bid.Remove(request.RequestGuid);
						}
					};
				}
			}
		}

		private void ReduceDrive(LndStopMessage stopMessage)
		{
			lock (this.bid)
			{
				PcitureSettings pcitureSettings;
				if (this.bid.TryGetValue(stopMessage.RequestGuid, out pcitureSettings))
				{
					bool flag = this.bid.Remove(stopMessage.RequestGuid);
					pcitureSettings.Dispose();
				}
			}
		}

		private void UncheckBitmap(AdminSessionAppropriationMessage message)
		{
			// A session ID may carry the "IxdaRex" prefix; Substring(9) strips the first nine
			// characters and compares the rest with the message's bare ID, so both prefixed and
			// unprefixed stored IDs match.
			ISessionSnapshot sessionSnapshot = this.GetAllStoredSessions().FirstOrDefault((ISessionSnapshot i) => i.SessionID == message.SessionID.ToString() || (i.SessionID.Contains("IxdaRex") && i.SessionID.Substring(9) == message.SessionID.ToString()));
			if (sessionSnapshot != null && sessionSnapshot.SessionID.Contains("IxdaRex"))
			{
				sessionSnapshot.SessionID = ((sessionSnapshot != null) ? sessionSnapshot.SessionID.Substring(9) : null);
			}
			ConditionAttribute conditionAttribute = this.RebuildVector((sessionSnapshot != null) ? sessionSnapshot.SessionID : null);
			if (conditionAttribute != null && (conditionAttribute.bda == CollectorMode.Sentinel || conditionAttribute.bda == CollectorMode.Magneto))
			{
				CollectorStatus collectorStatus = conditionAttribute.AdminAppropriation(message.Disabled);
			}
		}

		private void BatchBuildFile(SentinelDeletedMessage message)
		{
			List<Exception> list = new List<Exception>();
			foreach (ISessionSnapshot session in (from i in this.GetAllStoredSessions()
			where i.HubSentinelID == message.SentinelID
			select i).ToList<ISessionSnapshot>())
			{
				try
				{
					this.DeleteSession(session.SessionID);
				}
				catch (Exception item)
				{
					list.Add(item);
				}
			}
			// The aggregate is thrown and caught at once only to hand it to the error callback;
			// callers never see it.
			if (list.Any<Exception>())
			{
				try
				{
					throw new AggregateException("Unable to remove all sessions", list);
				}
				catch (Exception obj)
				{
					OutlineLayout action = this.bhb;
					if (action != null)
					{
						action(obj);
					}
				}
			}
		}

		/// <summary>
		/// Clears the sentinel-client flag first, then removes every stored session belonging to
		/// that sentinel; a failing delete throws and stops the loop here, unlike the per-session
		/// collection in BatchBuildFile.
		/// </summary>
		private void IncreaseToolbox(long sentinelID)
		{
			Seldevel.Settings.ServerSettings serverSettings = this.SettingStorage.GetServerSettings();
			if (serverSettings.CloudServerSettings.IsSentinelClient)
			{
				serverSettings.CloudServerSettings.IsSentinelClient = false;
				this.SettingStorage.SaveServerSettings(serverSettings);
			}
			foreach (ISessionSnapshot session in (from s in this.GetAllStoredSessions()
			where s.HubSentinelID == sentinelID
			select s).ToList<ISessionSnapshot>())
			{
				string deletedSession = this.DeleteSession(session.SessionID);
			}
		}

		private void ExtractAspect(SentinelDeletedMessage message)
		{
			this.IncreaseToolbox(message.SentinelID);
		}

		private void IncreaseDirectory(StreamConnectionResult result, PcitureEditor editor)
		{
			// A client deleted on the hub also drops its local sessions; every disconnect result
			// reports Connected = false.
			if (result == StreamConnectionResult.ClientDeleted)
			{
				editor.OrderWindow();
				this.IncreaseToolbox(editor.SentinelID);
			}
			DriveSettings driveSettings = this.sentinelConnectionChanged;
			if (driveSettings == null)
			{
				return;
			}
			driveSettings(new SentinelConnectionChangedArgs
			{
				Connected = false
			});
		}

		private void CloseSymbol(PcitureEditor editor)
		{
			// When InsertFunction returns true, nothing is disconnected and no connection-changed
			// event is raised.
			if (this.InsertFunction())
			{
				return;
			}
			foreach (ConditionAttribute collector in this.sentinelCollectors.Values.Where((ConditionAttribute c) => c.bda == CollectorMode.Sentinel && c.HubSentinelID == editor.SentinelID).ToArray<ConditionAttribute>())
			{
				this.DisconnectCollector(collector, false);
			}
			DriveSettings driveSettings = this.sentinelConnectionChanged;
			if (driveSettings == null)
			{
				return;
			}
			driveSettings(new SentinelConnectionChangedArgs
			{
				Connected = true
			});
		}

		private void ReduceComponent(SentinelSessionSyncState[] states)
		{
			foreach (ConditionAttribute conditionAttribute in this.sentinelCollectors.Values)
			{
				// Any live collector that has no entry in the hub's state list is treated as
				// deleted on the hub: it is disconnected and its stored session is removed.
				SentinelSessionSyncState sentinelSessionSyncState = states.FirstOrDefault((SentinelSessionSyncState s) => conditionAttribute.HubSessionID == s.SessionID);
				if (sentinelSessionSyncState != null)
				{
					// A zero interval means "unchanged" and leaves the current interval in place.
					if (sentinelSessionSyncState.TraceInterval != 0L)
					{
						conditionAttribute.SetTraceInterval(TimeSpan.FromMilliseconds((double)sentinelSessionSyncState.TraceInterval));
					}
					// The configuration is stored before the collector switches to it, so the
					// collector never points at an ID that is not saved yet.
					if (!string.IsNullOrEmpty(sentinelSessionSyncState.ConfigurationID) && conditionAttribute.ConfigurationID != sentinelSessionSyncState.ConfigurationID)
					{
						Seldevel.Settings.ServerConfiguration serverConfiguration = this.FormatDialog.SaveStore(sentinelSessionSyncState.ConfigurationID, sentinelSessionSyncState.ConfigurationJSON, sentinelSessionSyncState.GenericPacketType);
						conditionAttribute.SetConfiguration(sentinelSessionSyncState.ConfigurationID);
					}
					// Only Running collectors are paused, and only Paused ones are resumed, so the
					// hub state never restarts a collector stopped for another reason.
					if (sentinelSessionSyncState.TraceStatus == TraceStatusEnum.Paused)
					{
						if (conditionAttribute.Status == CollectorStatus.Running)
						{
							conditionAttribute.Pause();
							continue;
						}
						continue;
					}
					else if (sentinelSessionSyncState.TraceStatus == TraceStatusEnum.AdminPause)
					{
						if (conditionAttribute.Status != CollectorStatus.AdminPaused)
						{
							CollectorStatus collectorStatus = conditionAttribute.AdminAppropriation(true);
							continue;
						}
						continue;
					}
					else
					{
						if (sentinelSessionSyncState.TraceStatus == TraceStatusEnum.Running && conditionAttribute.Status == CollectorStatus.Paused)
						{
							CollectorStatus collectorStatus2 = conditionAttribute.Start();
							continue;
						}
						continue;
					}
				}
				else
				{
					string sessionID = conditionAttribute.SessionID;
					this.DisconnectCollector(conditionAttribute, false);
					this.sessionDatabase.LoadBitmap(sessionID);
				}
			}
		}

		private void FindRegistry(SessionDeletedMessage message)
		{
			string sessionID = message.SessionUniqueID;
			// When the hub sends no unique ID, fall back to matching by sentinel and session name,
			// then by name alone across all sentinels.
			if (string.IsNullOrEmpty(sessionID))
			{
				IEnumerable<DatabaseFactory> source = from c in this.sessionDatabase.LoadPackage().OfType<DatabaseFactory>()
				select c;
				DatabaseFactory match = source.FirstOrDefault((DatabaseFactory s) => s.HubSentinelID == message.SentinelID && s.DisplayName == message.SessionName);
				sessionID = ((match != null) ? match.SessionID : null);
				if (string.IsNullOrEmpty(sessionID))
				{
					match = source.FirstOrDefault((DatabaseFactory s) => s.DisplayName == message.SessionName);
					sessionID = ((match != null) ? match.SessionID : null);
				}
			}
			// An empty string passes this check and goes on to the delete passes; only null stops
			// here.
			if (sessionID == null)
			{
				return;
			}
			try
			{
				// Normalises to exactly one "IxdaRex" prefix whether or not the hub sent one,
				// so the collector lookup and stored-session delete use the local prefixed form.
				sessionID = "IxdaRex" + sessionID.Replace("IxdaRex", "");
				ConditionAttribute conditionAttribute = this.sentinelCollectors.Values.FirstOrDefault((ConditionAttribute c) => c.SessionID == sessionID);
				if (conditionAttribute != null)
				{
					this.DisconnectCollector(conditionAttribute, false);
				}
				this.sessionDatabase.LoadBitmap(sessionID);
			}
			catch
			{
			}
			try
			{
				// The second pass uses the bare ID, matching cloud collectors by Title; each pass
				// has its own empty catch so a failure in the first still lets the second run.
				sessionID = sessionID.Replace("IxdaRex", "");
				ConditionAttribute conditionAttribute2 = Collectors.Values.FirstOrDefault((ConditionAttribute s) => s.bda == CollectorMode.Magneto && s.Title == sessionID);
				if (conditionAttribute2 != null)
				{
					this.DisconnectCollector(conditionAttribute2, false);
				}
				string ip = this.sessionDatabase.LoadBitmap(sessionID);
			}
			catch
			{
			}
		}

		private void ProcessToolbar(IMagnetoSentinelOnlineStatusChangedArgs args)
		{
			DirectoryConverter directoryConverter = this.magnetoSentinelOnlineStatusChanged;
			if (directoryConverter == null)
			{
				return;
			}
			directoryConverter(args);
		}

		private void QuoteSymbol(ISentinelOfflineNotificationArgs args)
		{
			FunctionTree functionTree = this.sentinelOfflineNotification;
			if (functionTree == null)
			{
				return;
			}
			functionTree(args);
		}

		public void ListBookmark()
		{
			try
			{
				Seldevel.Settings.ServerSettings serverSettings = this.SettingStorage.GetServerSettings();
				if (!string.IsNullOrEmpty(serverSettings.LastSquadGuid))
				{
					bool flag = false;
					ISquad squad = this.sessionDatabase.SquadStorage.LoadPackage(serverSettings.LastSquadGuid);
					// An empty default-described squad (no sessions, no summaries with
					// GenerateFile set) is deleted instead of reopened, so blank squads do not
					// pile up.
					if (squad != null && squad.HasDefaultDescription)
					{
						ISquadSession[] array = this.sessionDatabase.SquadStorage.ClearOutline(squad.DbID);
						ISquadSummary[] array2 = this.sessionDatabase.SquadStorage.SplitClient(squad.DbID);
						if (array.Length == 0 && !array2.Any((ISquadSummary s) => s.GenerateFile))
						{
							this.sessionDatabase.SquadStorage.UncheckGroup(squad.DbID);
							serverSettings.LastSquadGuid = null;
							flag = true;
						}
					}
					if (squad == null || serverSettings.DisableOpenLastSquad || flag)
					{
						serverSettings.LastSquadGuid = null;
					}
					try
					{
						if (serverSettings.LastSquadGuid != null)
						{
							OpenSquadResult openSquadResult = this.OpenSquad(serverSettings.LastSquadGuid);
						}
					}
					catch (SessionAlreadyInUseException)
					{
						this.StartNewSquad(string.Format("{0} {1}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString()));
					}
				}
			}
			finally
			{
				// Whatever happened above, including exceptions, a squad is always open when this
				// returns.
				if (this.currentSquad == null)
				{
					ISquad squad2 = this.StartNewSquad(null);
				}
			}
		}

		public ISquad StartNewSquad(string description)
		{
			if (description == null)
			{
				description = $"Squad-{PluginLoader.LoadBitmap(DateTime.Now)}";
			}
			// The current squad is closed before the new one is stored and opened.
			this.CloseDownSquad();
			Squad squad = new Squad
			{
				Description = description,
				CreatedTimestamp = DateTime.UtcNow,
				Guid = Guid.NewGuid(),
				IsNewlyCreated = true
			};
			this.sessionDatabase.SquadStorage.UpdateMemory(squad);
			// Every new squad gets an "(All Targets)" summary.
			SquadSummary summary = new SquadSummary
			{
				Description = "(All Targets)",
				Guid = Guid.NewGuid(),
				SquadDbID = squad.DbID,
				IsAllTargets = true
			};
			this.sessionDatabase.SquadStorage.UnregisterView(summary);
			this.DeleteBitmap(squad.Guid.ToString(), true);
			ServerConverter action = this.squadListUpdated;
			if (action != null)
			{
				action();
			}
			return squad;
		}

		public event ProjectDesigner AggregationProcessStateChanged
		{
			// Lock-free add/remove: the swap is retried until no other thread changed the delegate
			// in between.
			add
			{
				ProjectDesigner aggregationProcessStateChanged = this.aggregationStateChangedHandlers;
				ProjectDesigner projectDesigner;
				do
				{
					projectDesigner = aggregationProcessStateChanged;
					ProjectDesigner value2 = (ProjectDesigner)Delegate.Combine(projectDesigner, value);
					aggregationProcessStateChanged = Interlocked.CompareExchange<ProjectDesigner>(ref this.aggregationStateChangedHandlers, value2, projectDesigner);
				}
				while (aggregationProcessStateChanged != projectDesigner);
			}
			remove
			{
				ProjectDesigner aggregationProcessStateChanged = this.aggregationStateChangedHandlers;
				ProjectDesigner projectDesigner;
				do
				{
					projectDesigner = aggregationProcessStateChanged;
					ProjectDesigner value2 = (ProjectDesigner)Delegate.Remove(projectDesigner, value);
					aggregationProcessStateChanged = Interlocked.CompareExchange<ProjectDesigner>(ref this.aggregationStateChangedHandlers, value2, projectDesigner);
				}
				while (aggregationProcessStateChanged != projectDesigner);
			}
		}

		public IProgressInfo GetAggregationProcessInfo()
		{
			lock (this.bie)
			{
				if (this.bie.ReduceMethod)
				{
					ProgressInfo totalProgressInfo = this.bie.TotalProgressInfo;
					// Finished or absent progress is reported as null, as if no aggregation were
					// running.
					if (totalProgressInfo == null || totalProgressInfo.CompletedOperations == totalProgressInfo.TotalOperations)
					{
						return null;
					}
					return totalProgressInfo;
				}
			}
			return null;
		}

		private void DisposeDeployment()
		{
			new Thread(new ThreadStart(this.GenerateActivator))
			{
				Priority = ThreadPriority.BelowNormal,
				IsBackground = true
			}.Start();
		}

		public void DeleteCommand(ConditionAttribute collector)
		{
			List<ConditionAttribute> obj = this.pendingCollectors;
			lock (obj)
			{
				// Collectors are queued at most once, keyed by ReduceMethod(); the event is
				// signalled only when something new was added.
				if (!this.pendingCollectors.Any((ConditionAttribute c) => c.ReduceMethod() == collector.ReduceMethod()))
				{
					this.pendingCollectors.Add(collector);
					this.pendingCollectorsSignal.Set();
				}
			}
		}

		private void ExitServer(ConditionAttribute collector)
		{
			collector.EntireDataAggregationRequired = true;
			bool flag = false;
			// Only the first concurrent aggregation creates the total progress and raises Started;
			// later ones add their own progress to it.
			lock (this.bie)
			{
				if (!this.bie.ReduceMethod)
				{
					flag = true;
					ProgressInfo progressInfo = ToolbarType.ReduceMethod(this.CreateProgressInfo());
					if (progressInfo != null)
					{
						progressInfo.CurrentOperationsCompleted += this.ListPciture;
						this.bie.UncheckGroup(progressInfo);
					}
				}
			}
			ProgressInfo progressInfo2 = ToolbarType.ReduceMethod(this.CreateProgressInfo());
			Task task = Task.Run(delegate()
			{
				try
				{
					this.IncreaseTemplate(progressInfo2);
					this.SyncSession(progressInfo2);
				}
				finally
				{
					// The shared tracker is reset once the aggregation task finishes, even on
					// failure, before the completed-state event is raised.
					lock (this.bie)
					{
						this.SyncSession(this.CreateProgressInfo());
						this.bie.Reset();
					}
				}
				ProjectDesigner aggregationProcessStateChanged = this.aggregationStateChangedHandlers;
				if (aggregationProcessStateChanged == null)
				{
					return;
				}
				aggregationProcessStateChanged(new AggregationProcessState());
			});
			this.bie.UpdateMemory(progressInfo2);
			if (flag)
			{
				ProjectDesigner aggregationProcessStateChanged = this.aggregationStateChangedHandlers;
				if (aggregationProcessStateChanged != null)
				{
					aggregationProcessStateChanged(new AggregationProcessState
					{
						Started = true
					});
				}
			}
		}

		public OpenSquadResult OpenSquad(string squadGuid)
		{
			return this.DeleteBitmap(squadGuid, false);
		}
	}
}
