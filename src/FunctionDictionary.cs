/*
 * Serves as the client-side proxy of the ping server by packaging each member name and its
 * arguments and handing them to the Remotable base. CleanIcon makes blocking calls and AddPciture
 * makes calls that return a Task. Event add and remove accessors pass the handler, together with a
 * fixed event name, to SubscribeEvent and UnsubscribeEvent. The only local state is
 * collectorTasks, a per-ID cache of collector proxies. GetCollectorByID fills it, CloseCollector
 * and CloseCollectors read it to close live proxies before forwarding the close to the server, and
 * OnCollectorStatusChanged removes entries from it. Every access to that cache locks the
 * dictionary itself, and every remote call is made outside that lock.
 */
using Remoting;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.ExceptionManagement;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Persistence;
using Seldevel.Settings;

namespace IxdaRex
{
	/// <summary>
	/// Client-side proxy of the background ping server. Every call and event subscription is forwarded
	/// over the remoting transport to the server object.
	/// </summary>
	public class FunctionDictionary : Remotable, IPingServer
	{
		#region Private members
		/// <summary>
		/// Static, so one counter is shared by every instance in the process; it starts at 0, so
		/// the first NextInstanceID call returns 1.
		/// </summary>
		private static int instanceCounter = 0;

		/// <summary>
		/// Maps a collector ID to a task that completes with that collector's proxy once the first
		/// remote lookup for the ID finishes. Later lookups reuse the same proxy instead of
		/// fetching it again. Reads and writes always happen under lock(collectorTasks).
		/// </summary>
		private Dictionary<string, TaskCompletionSource<CollectorProxy>> collectorTasks =
			new Dictionary<string, TaskCompletionSource<CollectorProxy>>();

		/// <summary>
		/// Interlocked.Increment adds one atomically and returns the new value. Concurrent callers
		/// therefore get distinct numbers, for example 1, 2 and 3, and the counter wraps to
		/// int.MinValue after int.MaxValue rather than throwing.
		/// </summary>
		private static int NextInstanceID()
		{
			return Interlocked.Increment(ref instanceCounter);
		}
		#endregion Private members

		/// <summary>
		/// Both arguments go straight to the base class, which the forwarding helpers use for every
		/// call and subscription. No other setup happens beyond the collectorTasks initializer.
		/// </summary>
		public FunctionDictionary(string objectID, IClientTransport transport) : base(objectID, transport)
		{
		}

		#region Events
		/// <summary>
		/// Server event: "Global" unique aggregation process state has changed
		/// </summary>
		public event FunctionScope AggregationProcessStateChanged
		{
			// Each accessor forwards the handler with the event's literal name. The add and remove
			// strings must stay identical so that an unsubscribe targets the same server event the
			// subscribe did.
			add { SubscribeEvent(value, "AggregationProcessStateChanged"); }
			remove { UnsubscribeEvent(value, "AggregationProcessStateChanged"); }
		}

		/// <summary>
		/// Server event: Updating raw saving session info (note begin and end)
		/// </summary>
		public event DeviceInvoker SessionPersistenceUpdated
		{
			add { SubscribeEvent(value, "SessionPersistenceUpdated"); }
			remove { UnsubscribeEvent(value, "SessionPersistenceUpdated"); }
		}

		/// <summary>
		/// Server event: Squad has been added or removed
		/// </summary>
		public event AssistantToken SquadListUpdated
		{
			add { SubscribeEvent(value, "SquadListUpdated"); }
			remove { UnsubscribeEvent(value, "SquadListUpdated"); }
		}

		/// <summary>
		/// Server event: Squad has started running
		/// </summary>
		public event DirectoryAttribute SquadStartedRunning
		{
			add { SubscribeEvent(value, "SquadStartedRunning"); }
			remove { UnsubscribeEvent(value, "SquadStartedRunning"); }
		}

		/// <summary>
		/// Server event: CollectorBase status has changed "globally"
		/// </summary>
		public event ControlEditor CollectionStatusEvent
		{
			// This is the server-wide status event; it is separate from the per-collector
			// CollectionStatusEvent that GetCollectorByID subscribes on each collector proxy it
			// creates.
			add { SubscribeEvent(value, "CollectionStatusEvent"); }
			remove { UnsubscribeEvent(value, "CollectionStatusEvent"); }
		}

		/// <summary>
		/// Server event: CollectorBase route changed
		/// </summary>
		public event ActionEventArgs RouteChangedEvent
		{
			add { SubscribeEvent(value, "RouteChangedEvent"); }
			remove { UnsubscribeEvent(value, "RouteChangedEvent"); }
		}

		/// <summary>
		/// Server event: Application settings have changed
		/// </summary>
		public event MenuService SettingsChangedEvent
		{
			add { SubscribeEvent(value, "SettingsChangedEvent"); }
			remove { UnsubscribeEvent(value, "SettingsChangedEvent"); }
		}

		/// <summary>
		/// Server event: Hub-side summary information has been updated
		/// </summary>
		public event WindowService SummaryListUpdated
		{
			add { SubscribeEvent(value, "SummaryListUpdated"); }
			remove { UnsubscribeEvent(value, "SummaryListUpdated"); }
		}

		/// <summary>
		/// Server event: Local Magneto client data has changed (EnableWhenTimedOut or DnsTimeout).
		/// </summary>
		public event BitmapOptions MagnetoClientChanged
		{
			add { SubscribeEvent(value, "MagnetoClientChanged"); }
			remove { UnsubscribeEvent(value, "MagnetoClientChanged"); }
		}

		/// <summary>
		/// Server event: Magneto connection status has changed.
		/// </summary>
		public event ComponentConverter MagnetoConnectionChanged
		{
			add { SubscribeEvent(value, "MagnetoConnectionChanged"); }
			remove { UnsubscribeEvent(value, "MagnetoConnectionChanged"); }
		}

		/// <summary>
		/// Server event: Sentinel connection status has changed.
		/// </summary>
		public event PageLayout SentinelConnectionChanged
		{
			add { SubscribeEvent(value, "SentinelConnectionChanged"); }
			remove { UnsubscribeEvent(value, "SentinelConnectionChanged"); }
		}

		/// <summary>
		/// Server event: Magneto online/offline status has changed.
		/// </summary>
		public event DeploymentResolver MagnetoSentinelOnlineStatusChanged
		{
			add { SubscribeEvent(value, "MagnetoSentinelOnlineStatusChanged"); }
			remove { UnsubscribeEvent(value, "MagnetoSentinelOnlineStatusChanged"); }
		}

		/// <summary>
		/// Server event: Sentinel went offline entirely
		/// </summary>
		public event NetworkDesigner SentinelOfflineNotification
		{
			add { SubscribeEvent(value, "SentinelOfflineNotification"); }
			remove { UnsubscribeEvent(value, "SentinelOfflineNotification"); }
		}

		/// <summary>
		/// Server event: Magneto protocol password in settings has changed (Sentinel only -- so that the MagHUB server can update its own local copy).
		/// </summary>
		public event MenuDictionary MagHubProtocolConfigured
		{
			add { SubscribeEvent(value, "MagHubProtocolConfigured"); }
			remove { UnsubscribeEvent(value, "MagHubProtocolConfigured"); }
		}

		/// <summary>
		/// Server event: Magneto client connection status has changed.
		/// </summary>
		public event ToolbarEventArgs MagnetoClientConnectionChanged
		{
			add { SubscribeEvent(value, "MagnetoClientConnectionChanged"); }
			remove { UnsubscribeEvent(value, "MagnetoClientConnectionChanged"); }
		}

		/// <summary>
		/// Server event: Sentinel's LND data received.
		/// </summary>
		public event ConnectionHelper SentinelLndDeviceDataReceived
		{
			add { SubscribeEvent(value, "SentinelLndDeviceDataReceived"); }
			remove { UnsubscribeEvent(value, "SentinelLndDeviceDataReceived"); }
		}
		#endregion Events

		#region IPingServer impl
		/// <inheritdoc cref="IPingServer.GetCustomDataFolder"/>
		public string GetCustomDataFolder()
		{
			// Blocking forward: CleanIcon<T> sends the name produced by GetMemberName, plus any
			// arguments, and returns the reply typed as the method's return type.
			return CleanIcon<string>(GetMemberName("GetCustomDataFolder"));
		}

		/// <inheritdoc cref="IPingServer.GetCollectorByID"/>
		public ICollector GetCollectorByID(string collectorID)
		{
			// A null ID returns null before any remote call or cache access, which also keeps a
			// null key away from the Dictionary, where it would throw ArgumentNullException.
			if (collectorID == null)
			{
				return null;
			}

			// taskSource ends up as either the cached entry or a new one created below. The flag
			// records whether this caller created it and so must perform the remote fetch.
			TaskCompletionSource<CollectorProxy> taskSource;
			var shouldWaitForResultOrTimeout = false;
			// The check and the insert share one lock, so exactly one caller per ID becomes the
			// fetcher. If threads A and B ask for "c1" together, A inserts the entry and fetches,
			// while B finds that entry and waits on its task.
			lock (collectorTasks)
			{
				if (!collectorTasks.TryGetValue(collectorID, out taskSource))
				{
					shouldWaitForResultOrTimeout = true;
					taskSource = new TaskCompletionSource<CollectorProxy>();
					collectorTasks.Add(collectorID, taskSource);
				}
			}
			// Only the creator fetches, and it does so outside the lock, so lookups for other IDs
			// are not held up during the server round trip.
			if (shouldWaitForResultOrTimeout)
			{
				try
				{
					// The server resolves the ID and returns a CollectorProxy. A null reply is
					// handed back to this caller unchanged.
					var newProxyItem = CleanIcon<CollectorProxy>(GetMemberName("GetCollectorByID"), collectorID);
					if (newProxyItem == null)
					{
						return null;
					}

					// Wires the proxy's own CollectionStatusEvent so that each status change
					// reaches the proxy's CloneForm with the new status.
					newProxyItem.SubscribeEventFirstCalled("CollectionStatusEvent", new ControlEditor((e) => { newProxyItem.CloneForm(e.NewStatus); }));
					// nameof evaluates to the literal "br", so that is the event name subscribed
					// here; the handler is a parameterless Action that calls RemoveDrive on the
					// proxy.
					newProxyItem.SubscribeEventFirstCalled(nameof(NeedsRouteChangedCallback.br), new Action(() => { newProxyItem.RemoveDrive(); }));
					// The result is published only after both subscriptions are in place, so every
					// waiter on this task receives an already-wired proxy.
					taskSource.SetResult(newProxyItem);
				}
				catch (Exception exc)
				{
					// Faulting the task wakes any caller waiting on the same ID with this
					// exception, and the bare throw rethrows it to this caller with its stack
					// trace intact.
					taskSource.SetException(exc);
					throw;
				}
			}

			// For the creator the task has already completed, so this returns at once; other
			// callers block here. GetAwaiter().GetResult() rethrows the original exception rather
			// than wrapping it in an AggregateException.
			return taskSource.Task.GetAwaiter().GetResult();
		}
		public Task<ICollector> GetCollectorByIDAsync(string collectorID)
		{
			// Runs the blocking lookup on a thread-pool thread, so the caller's thread is not held
			// during the wait. Any exception surfaces through the returned task.
			return Task.Run(() => GetCollectorByID(collectorID));
		}

		/// <inheritdoc cref="IPingServer.GetCollectorIDBySessionID"/>
		public string GetCollectorIDBySessionID(string sessionID)
		{
			// Always asks the server and does not consult the collectorTasks cache.
			return CleanIcon<string>(GetMemberName("GetCollectorIDBySessionID"), sessionID);
		}

		/// <summary>
		/// Drops a collector's cache entry only when its status is Closed, so a later
		/// GetCollectorByID for that ID fetches a new proxy. Closing and every other status leave
		/// the entry in place. Remove simply returns false if the ID is not cached.
		/// </summary>
		private void OnCollectorStatusChanged(ICollectorStatusEventArgs e)
		{
			if (e.NewStatus == CollectorStatus.Closed)
			{
				lock (collectorTasks)
				{
					var aos = collectorTasks.Remove(e.CollectorID);
				}
			}
		}

		/// <inheritdoc cref="IPingServer.UseMagHubConfigUrl"/>
		public void UseMagHubConfigUrl(string urlConfig, bool selfConfig)
		{
			// The non-generic CleanIcon overload is used for members with no return value.
			CleanIcon(GetMemberName("UseMagHubConfigUrl"), urlConfig, selfConfig);
		}

		/// <inheritdoc cref="IPingServer.StartLndOnSentinel"/>
		public Task<bool> StartLndOnSentinel(long sentinelID, string requestGuid, bool useArp, bool useSsdp, bool useSubnetping, bool useZeroconf)
		{
			// AddPciture<T> returns a Task<T> that completes with the server's reply. The six
			// arguments are sent in the order of this method's parameters.
			return AddPciture<bool>(GetMemberName("StartLndOnSentinel"), sentinelID, requestGuid, useArp, useSsdp, useSubnetping, useZeroconf);
		}

		/// <inheritdoc cref="IPingServer.StopLndOnSentinel"/>
		public Task<bool> StopLndOnSentinel(long sentinelID, string requestGuid)
		{
			return AddPciture<bool>(GetMemberName("StopLndOnSentinel"), sentinelID, requestGuid);
		}

		/// <inheritdoc cref="IPingServer.GetSentinelConnectionInfo"/>
		public Task<ISentinelConnectionInfo> GetSentinelConnectionInfo()
		{
			return AddPciture<ISentinelConnectionInfo>(GetMemberName("GetSentinelConnectionInfo"));
		}

		/// <inheritdoc cref="IPingServer.GetMagnetoConnectionInfo"/>
		public Task<IMagnetoConnectionInfo> GetMagnetoConnectionInfo()
		{
			return AddPciture<IMagnetoConnectionInfo>(GetMemberName("GetMagnetoConnectionInfo"));
		}

		/// <inheritdoc cref="IPingServer.EnableMagnetoFromLicense"/>
		public Task<string> EnableMagnetoFromLicense(string magnetoName)
		{
			return AddPciture<string>(GetMemberName("EnableMagnetoFromLicense"), magnetoName);
		}

		/// <inheritdoc cref="IPingServer.GetUnloadedMagnetoSessions"/>
		public Task<ISessionSnapshot[]> GetUnloadedMagnetoSessions()
		{
			return AddPciture<ISessionSnapshot[]>(GetMemberName("GetUnloadedMagnetoSessions"));
		}

		/// <inheritdoc cref="IPingServer.IsMagnetoEnabledAsync"/>
		public Task<bool> IsMagnetoEnabledAsync()
		{
			return AddPciture<bool>(GetMemberName("IsMagnetoEnabledAsync"));
		}

		/// <inheritdoc cref="IPingServer.IsSentinelEnabled"/>
		public Task<bool> IsSentinelEnabled()
		{
			return AddPciture<bool>(GetMemberName("IsSentinelEnabled"));
		}

		/// <inheritdoc cref="IPingServer.CreateNewTraceOnSentinel"/>
		public Task<string> CreateNewTraceOnSentinel(
			string targetDescription,
			string configID,
			TimeSpan traceInterval,
			long sentinelID,
			bool waitForFirstTrace
		)
		{
			// Every argument, the TimeSpan interval and the wait flag included, is forwarded
			// positionally with no local checks.
			return AddPciture<string>(
				GetMemberName("CreateNewTraceOnSentinel"),
				targetDescription,
				configID,
				traceInterval,
				sentinelID,
				waitForFirstTrace);
		}

		/// <inheritdoc cref="IPingServer.CreateNewTrace"/>
		public string CreateNewTrace(string targetDescription, IPAddress targetIP, string targetHostname,
									 string configID, TimeSpan traceInterval, string newSessionID, bool autoStart)
		{
			// The blocking and Task-returning variants use different member names but send
			// identical arguments in the same order.
			return CleanIcon<string>(GetMemberName("CreateNewTrace"), targetDescription, targetIP, targetHostname, configID, traceInterval, newSessionID, autoStart);
		}

		/// <inheritdoc cref="IPingServer.CreateNewTraceAsync"/>
		public Task<string> CreateNewTraceAsync(string targetDescription, IPAddress targetIP, string targetHostname,
												string configID, TimeSpan traceInterval, string newSessionID, bool autoStart)
		{
			return AddPciture<string>(GetMemberName("CreateNewTraceAsync"), targetDescription, targetIP, targetHostname, configID, traceInterval, newSessionID, autoStart);
		}

		/// <inheritdoc cref="IPingServer.LoadSession"/>
		public string LoadSession(string sessionID)
		{
			return CleanIcon<string>(GetMemberName("LoadSession"), sessionID);
		}

		/// <inheritdoc cref="IPingServer.DeleteSession"/>
		public string DeleteSession(string sessionID)
		{
			return CleanIcon<string>(GetMemberName("DeleteSession"), sessionID);
		}

		/// <inheritdoc cref="IPingServer.DeleteSessionAsync"/>
		public async Task<string> DeleteSessionAsync(string sessionID)
		{
			// Because this method is async, an exception thrown synchronously inside AddPciture
			// becomes a faulted task instead of escaping at the call site. The reply string is
			// returned unchanged.
			var collectorID = await AddPciture<string>(GetMemberName("DeleteSessionAsync"), sessionID);

			return collectorID;
		}

		/// <inheritdoc cref="IPingServer.ContainsCollectorKey"/>
		public bool ContainsCollectorKey(string collectorID)
		{
			return CleanIcon<bool>(GetMemberName("ContainsCollectorKey"), collectorID);
		}

		/// <inheritdoc cref="IPingServer.CloseAdHocsSessions"/>
		public void CloseAdHocsSessions()
		{
			CleanIcon(GetMemberName("CloseAdHocsSessions"));
		}

		/// <inheritdoc cref="IPingServer.IsPersistenceInitialized"/>
		public bool IsPersistenceInitialized()
		{
			return CleanIcon<bool>(GetMemberName("IsPersistenceInitialized"));
		}

		/// <summary>
		/// Does a complete shutdown of this server object. This should only be done when the
		/// server program is about to be exited.
		/// </summary>
		public override void Dispose()
		{
			// Only the base class's disposal runs; this class adds no teardown of its own.
			base.Dispose();
		}

		/// <inheritdoc cref="IPingServer.GetSampleCountForSession"/>
		public long GetSampleCountForSession(string sessionID)
		{
			return CleanIcon<long>(GetMemberName("GetSampleCountForSession"), sessionID);
		}

		/// <inheritdoc cref="IPingServer.GetAllStoredSessions"/>
		public ISessionSnapshot[] GetAllStoredSessions()
		{
			return CleanIcon<ISessionSnapshot[]>(GetMemberName("GetAllStoredSessions"));
		}
		/// <inheritdoc cref="IPingServer.GetAllStoredSessionsAsync"/>
		public Task<ISessionSnapshot[]> GetAllStoredSessionsAsync()
		{
			return AddPciture<ISessionSnapshot[]>(GetMemberName("GetAllStoredSessionsAsync"));
		}

		/// <inheritdoc cref="IPingServer.RebuildDomain"/>
		public ISessionSnapshot[] RebuildDomain()
		{
			return CleanIcon<ISessionSnapshot[]>(GetMemberName("RebuildDomain"));
		}

		/// <inheritdoc cref="IPingServer.HasStoredSessions"/>
		public bool HasStoredSessions()
		{
			return CleanIcon<bool>(GetMemberName("HasStoredSessions"));
		}

		/// <inheritdoc cref="IPingServer.HasAnyCollectors"/>
		public bool HasAnyCollectors()
		{
			return CleanIcon<bool>(GetMemberName("HasAnyCollectors"));
		}

		/// <inheritdoc cref="IPingServer.ThrowTextException"/>
		public void ThrowTextException()
		{
			CleanIcon(GetMemberName("ThrowTextException"));
		}

		/// <inheritdoc cref="IPingServer.CollectorCount"/>
		public int CollectorCount()
		{
			return CleanIcon<int>(GetMemberName("CollectorCount"));
		}

		/// <inheritdoc cref="IPingServer.RunningCollectorCount"/>
		public int RunningCollectorCount()
		{
			return CleanIcon<int>(GetMemberName("RunningCollectorCount"));
		}

		/// <inheritdoc cref="IPingServer.GetRunningCollectorsIDs"/>
		public string[] GetRunningCollectorsIDs()
		{
			return CleanIcon<string[]>(GetMemberName("GetRunningCollectorsIDs"));
		}

		/// <inheritdoc cref="IPingServer.GetSentinelConfigLink"/>
		public Task<string> GetSentinelConfigLink(string sentinelUniqueId)
		{
			return AddPciture<string>(GetMemberName("GetSentinelConfigLink"), sentinelUniqueId);
		}

		/// <inheritdoc cref="IPingServer.GetAutoSentinelConfigLink"/>
		public Task<string> GetAutoSentinelConfigLink()
		{
			return AddPciture<string>(GetMemberName("GetAutoSentinelConfigLink"));
		}

		/// <inheritdoc cref="IPingServer.SendSentinelAutoConfigLink"/>
		public Task<string> SendSentinelAutoConfigLink(string destinationEmail)
		{
			return AddPciture<string>(GetMemberName("SendSentinelAutoConfigLink"), destinationEmail);
		}

		/// <inheritdoc cref="IPingServer.CreateProgressInfo"/>
		public IProgressInfo CreateProgressInfo()
		{
			// The server returns a ProgressInfoProxy, and SetTransport gives it this object's
			// Transport so its own calls use the same connection. That has to happen before the
			// proxy is returned.
			var newProxyItem = CleanIcon<ProgressInfoProxy>(GetMemberName("CreateProgressInfo"));
			newProxyItem.SetTransport(Transport);
			return newProxyItem;
		}

		/// <inheritdoc cref="IPingServer.LoadPP2"/>
		public async Task<string> LoadPP2(byte[] fileBytes, string loaderID, int numOfSamples, bool importToDB, string newSessionID, string targetDescription)
		{
			// Awaiting inside an async method places any synchronous failure from AddPciture in
			// the returned task, and the file bytes are sent as a whole array.
			return await AddPciture<string>(GetMemberName("LoadPP2"), fileBytes, loaderID, numOfSamples, importToDB, newSessionID, targetDescription);
		}

		/// <inheritdoc cref="IPingServer.ReduceStore"/>
		public Task<byte[]> ReduceStore(string collectorID, int maxSampleCount, ILicense license)
		{
			// The reply is a byte array produced on the server from the given collector, sample
			// limit and license.
			return AddPciture<byte[]>(GetMemberName("ReduceStore"), collectorID, maxSampleCount, license);
		}

		/// <inheritdoc cref="IPingServer.SavePP2"/>
		public Task<byte[]> SavePP2(string collectorID, DateTime startTime, DateTime endTime, int maxSampleCount, ILicense license)
		{
			return AddPciture<byte[]>(GetMemberName("ReduceStore"), collectorID, startTime, endTime, maxSampleCount, license);
		}

		/// <inheritdoc cref="IPingServer.SaveCsv"/>
		public void SaveCsv(string collectorID, Stream csvDataStream, bool wideFormat = false, string dateFormat = "u", VectorCollection focusRange = null)
		{
			// Nothing is forwarded to the server; every call throws InvalidOperationException
			// whatever the arguments.
			throw new InvalidOperationException();
		}

		/// <inheritdoc cref="IPingServer.SplitRegistry"/>
		public void SplitRegistry(int count)
		{
			CleanIcon(GetMemberName("SplitRegistry"), count);
		}

		/// <inheritdoc cref="IPingServer.GetSettingMetaUI"/>
		public IMetaStuff GetSettingMetaUI(string metaUIType)
		{
			return CleanIcon<IMetaStuff>(GetMemberName("GetSettingMetaUI"), metaUIType);
		}

		/// <inheritdoc cref="IPingServer.SaveMetaSettings"/>
		public void SaveMetaSettings(MetaUI.MetaSettings settings)
		{
			CleanIcon(GetMemberName("SaveMetaSettings"), settings);
		}

		/// <inheritdoc cref="IPingServer.GetConfigurations"/>
		public IBaseConfiguration[] GetConfigurations()
		{
			return CleanIcon<IBaseConfiguration[]>(GetMemberName("GetConfigurations"));
		}

		/// <inheritdoc cref="IPingServer.GetSentinels"/>
		public Task<ClientSentinelInfo[]> GetSentinels()
		{
			return AddPciture<ClientSentinelInfo[]>(GetMemberName("GetSentinels"));
		}
		/// <inheritdoc cref="IPingServer.CreateSentinel"/>
		public Task<ClientSentinelInfo> CreateSentinel(string sentinelName)
		{
			return AddPciture<ClientSentinelInfo>(GetMemberName("CreateSentinel"), sentinelName);
		}
		/// <inheritdoc cref="IPingServer.DeleteSentinel"/>
		public async Task DeleteSentinel(string sentinelUniqueID)
		{
			// The non-generic AddPciture overload returns a plain Task, and awaiting it propagates
			// any server failure to the caller.
			await AddPciture(GetMemberName("DeleteSentinel"), sentinelUniqueID);
		}
		/// <inheritdoc cref="IPingServer.GetSentinelInfo"/>
		public async Task<SentinelInfoWithSessionCounts> GetSentinelInfo(long hubSentinelID)
		{
			// The awaited reply is returned as is, with no local post-processing.
			var sentinelInfo = await AddPciture<SentinelInfoWithSessionCounts>(GetMemberName("GetSentinelInfo"), hubSentinelID);

			return sentinelInfo;
		}
		/// <inheritdoc cref="IPingServer.SendSentinelMagicLink"/>
		public async Task<string> SendSentinelMagicLink(string sentinelUniqueID, string destinationEmail)
		{
			var messageContent = await AddPciture<string>(GetMemberName("SendSentinelMagicLink"), sentinelUniqueID, destinationEmail);

			return messageContent;
		}
		/// <summary>
		/// Test Magneto settings end-to-end with a given config URL.
		/// </summary>
		public Task<string> TestMagnetoConfiguration(string configUrl)
		{
			return AddPciture<string>(GetMemberName("TestMagnetoConfiguration"), configUrl);
		}

		/// <summary>
		/// Test Sentinel connectivity end-to-end with a given config URL.
		/// </summary>
		public Task<string> TestSentinelConfiguration(string configUrl)
		{
			return AddPciture<string>(GetMemberName("TestSentinelConfiguration"), configUrl);
		}

		/// <inheritdoc cref="IPingServer.GetAllTargetsSummary"/>
		public ISummary GetAllTargetsSummary()
		{
			return CleanIcon<ISummary>(GetMemberName("GetAllTargetsSummary"));
		}

		/// <inheritdoc cref="IPingServer.CreateNewSummary(string)"/>
		public ISummary CreateNewSummary(string name)
		{
			return CleanIcon<ISummary>(GetMemberName("CreateNewSummary"), name);
		}

		/// <inheritdoc cref="IPingServer.CreateNewSummaryAutoNamed"/>
		public ISummary CreateNewSummaryAutoNamed()
		{
			return CleanIcon<ISummary>(GetMemberName("CreateNewSummaryAutoNamed"));
		}

		/// <inheritdoc cref="IPingServer.GetAllSummaryDetails"/>
		public List<ISummaryDetails> GetAllSummaryDetails()
		{
			return CleanIcon<List<ISummaryDetails>>(GetMemberName("GetAllSummaryDetails"));
		}

		/// <inheritdoc cref="IPingServer.DeleteAllSummaries"/>
		public void DeleteAllSummaries()
		{
			CleanIcon(GetMemberName("DeleteAllSummaries"));
		}

		/// <inheritdoc cref="IPingServer.GetPacketTypeMeta"/>
		public IMetaStuff GetPacketTypeMeta(string genName)
		{
			return CleanIcon<IMetaStuff>(GetMemberName("GetPacketTypeMeta"), genName);
		}
		/// <inheritdoc cref="IPingServer.GetNewServerConfig"/>
		public MetaUI.MetaSettings GetNewServerConfig()
		{
			return CleanIcon<MetaUI.MetaSettings>(GetMemberName("GetNewServerConfig"));
		}

		/// <inheritdoc cref="IPingServer.GetAllHostStatDefs"/>
		public Task<IHostStatDef[]> GetAllHostStatDefs()
		{
			return AddPciture<IHostStatDef[]>(GetMemberName("GetAllHostStatDefs"));
		}

		/// <inheritdoc cref="IPingServer.GetAllStoredSquads"/>
		public ISquad[] GetAllStoredSquads()
		{
			return CleanIcon<ISquad[]>(GetMemberName("GetAllStoredSquads"));
		}

		/// <inheritdoc cref="IPingServer.GetRunningSquad"/>
		public ISquad GetRunningSquad()
		{
			return CleanIcon<ISquad>(GetMemberName("GetRunningSquad"));
		}

		/// <inheritdoc cref="IPingServer.StartNewSquad"/>
		public ISquad StartNewSquad(string description)
		{
			return CleanIcon<ISquad>(GetMemberName("StartNewSquad"), description);
		}

		/// <inheritdoc cref="IPingServer.RenameSquad"/>
		public void RenameSquad(string description)
		{
			CleanIcon(GetMemberName("RenameSquad"), description);
		}

		/// <inheritdoc cref="IPingServer.OpenSquad"/>
		public OpenSquadResult OpenSquad(string squadGuid)
		{
			return CleanIcon<OpenSquadResult>(GetMemberName("OpenSquad"), squadGuid);
		}

		/// <inheritdoc cref="IPingServer.DeleteSquad"/>
		public void DeleteSquad(string squadGuid)
		{
			CleanIcon(GetMemberName("DeleteSquad"), squadGuid);
		}

		/// <inheritdoc cref="IPingServer.RenameOtherSquad"/>
		public void RenameOtherSquad(string squadGuid, string description)
		{
			CleanIcon(GetMemberName("RenameOtherSquad"), squadGuid, description);
		}

		/// <inheritdoc cref="IPingServer.DeleteSummary"/>
		public void DeleteSummary(string summaryUniqueID)
		{
			CleanIcon(GetMemberName("DeleteSummary"), summaryUniqueID);
		}

		/// <inheritdoc cref="IPingServer.FindSummaryByUniqueID"/>
		public ISummary FindSummaryByUniqueID(string summaryUniqueID)
		{
			return CleanIcon<ISummary>(GetMemberName("FindSummaryByUniqueID"), summaryUniqueID);
		}

		/// <inheritdoc cref="IPingServer.IncrementAdHocLoadCycles"/>
		public void IncrementAdHocLoadCycles(int deleteThreshold)
		{
			CleanIcon(GetMemberName("IncrementAdHocLoadCycles"), deleteThreshold);
		}

		/// <inheritdoc cref="IPingServer.GetCollectorSessionData"/>
		public ICollectorSessionData[] GetCollectorSessionData()
		{
			return CleanIcon<ICollectorSessionData[]>(GetMemberName("GetCollectorSessionData"));
		}

		/// <inheritdoc cref="IPingServer.CloseCollector"/>
		public void CloseCollector(string collectorID)
		{
			ICollector collectorInfoProxy;
			lock (collectorTasks)
			{
				// Only tasks that RanToCompletion are considered, so reading Task.Result cannot
				// block or throw here. The match is made on each proxy's CollectorID property, not
				// on the dictionary key.
				collectorInfoProxy = collectorTasks.Values.Where(t => t.Task.Status == TaskStatus.RanToCompletion)
					.FirstOrDefault(t => t.Task.Result.CollectorID == collectorID)?.Task.Result;
			}

			// A collector with no cached proxy is treated as Closed, which skips the local close
			// below.
			var currentStatus = collectorInfoProxy != null ? collectorInfoProxy.GetStatus() : CollectorStatus.Closed;
			if (collectorInfoProxy != null)
			{
				// Proxies that are already Closed or Closing are not closed a second time.
				if (currentStatus != CollectorStatus.Closed && currentStatus != CollectorStatus.Closing)
				{
					// The individual close passes false, whereas CloseCollectors passes true for
					// each proxy.
					collectorInfoProxy.Close(false);
				}
			}
			// The server call is made in every case, even when no proxy was cached or the proxy
			// was already closed.
			CleanIcon(GetMemberName("CloseCollector"), collectorID);
		}

		/// <inheritdoc cref="IPingServer.CloseDownSquad"/>
		public void CloseDownSquad()
		{
			CleanIcon(GetMemberName("CloseDownSquad"));
		}

		/// <inheritdoc cref="IPingServer.CloseCollectors"/>
		public void CloseCollectors()
		{
			// Holds a snapshot of the cached proxies, so the loop below runs without the lock.
			ICollector[] collectorsCount;
			lock (collectorTasks)
			{
				// ToArray copies the completed proxies while the lock is held. Removing cache
				// entries during the loop then cannot break enumeration, and status and close
				// calls made from the loop do not block GetCollectorByID.
				collectorsCount = collectorTasks.Values.Where(t => t.Task.Status == TaskStatus.RanToCompletion).Select(t => t.Task.Result).ToArray();
			}

			foreach (var session in collectorsCount)
			{
				// A null entry is treated as Closed and skipped.
				var currentStatus = session != null ? session.GetStatus() : CollectorStatus.Closed;
				if (currentStatus != CollectorStatus.Closed && currentStatus != CollectorStatus.Closing)
				{
					// The value returned by Close is not used.
					var result = session.Close(true);
				}
			}

			// After every live proxy has been closed locally, the bulk close is sent to the
			// server.
			CleanIcon(GetMemberName("CloseCollectors"));
		}

		/// <inheritdoc cref="IPingServer.GetAggregationProcessInfo"/>
		public IProgressInfo GetAggregationProcessInfo()
		{
			return CleanIcon<IProgressInfo>(GetMemberName("GetAggregationProcessInfo"));
		}

		/// <inheritdoc cref="IPingServer.PauseAllRunningCollectors"/>
		public void PauseAllRunningCollectors()
		{
			CleanIcon(GetMemberName("PauseAllRunningCollectors"));
		}

		/// <inheritdoc cref="IPingServer.GetConfiguration"/>
		public IBaseConfiguration GetConfiguration(string configID)
		{
			return CleanIcon<IBaseConfiguration>(GetMemberName("GetConfiguration"), configID);
		}

		/// <inheritdoc cref="IPingServer.GetDefaultConfigID"/>
		public string GetDefaultConfigID()
		{
			return CleanIcon<string>(GetMemberName("GetDefaultConfigID"));
		}

		/// <inheritdoc cref="IPingServer.GetDefaultTraceInterval"/>
		public TimeSpan GetDefaultTraceInterval()
		{
			// The interval arrives from the server already typed as a TimeSpan; it is not computed
			// here.
			return CleanIcon<TimeSpan>(GetMemberName("GetDefaultTraceInterval"));
		}

		/// <inheritdoc cref="IPingServer.AddHostToSummary"/>
		public void AddHostToSummary(string summaryUniqueID, string collectorID, int hostID)
		{
			// Identifies the host within a collector by its integer hostID, and forwards all three
			// values as given.
			CleanIcon(GetMemberName("AddHostToSummary"), summaryUniqueID, collectorID, hostID);
		}

		/// <inheritdoc cref="IPingServer.GetServerVersion"/>
		public string GetServerVersion()
		{
			return CleanIcon<string>(GetMemberName("GetServerVersion"));
		}

		/// <inheritdoc cref="IPingServer.GetDatabaseIntegrity"/>
		public string[] GetDatabaseIntegrity()
		{
			return CleanIcon<string[]>(GetMemberName("GetDatabaseIntegrity"));
		}

		/// <inheritdoc cref="IPingServer.CreateSupportTicketExceptionBundle"/>
		public ExceptionBundle CreateSupportTicketExceptionBundle()
		{
			// The bundle is built on the server and returned as an ExceptionBundle object.
			return CleanIcon<ExceptionBundle>(GetMemberName("CreateSupportTicketExceptionBundle"));
		}
		#endregion IPingServer impl
	}
}
