/*
 * Stands in for an IPingServer reached at an address through an IClientTransport. Each public
 * method passes its own name, through GetMemberName, plus its arguments to the Remotable base
 * class. It uses IncreaseActivity when the caller waits for a plain value and HidePage when a Task
 * is returned. Events work the same way: add and remove pass the handler and the event's name to
 * SubscribeEvent and UnsubscribeEvent. The only local state is a cache of collector proxies keyed
 * by collector ID, filled once per ID by GetCollectorByID and guarded by a lock on the dictionary
 * itself, which CloseCollector and CloseCollectors read to close proxies locally before forwarding
 * the close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Persistence;
using MetaUI;
using Seldevel.Settings;
using Seldevel.ExceptionManagement;
using Remoting;


namespace IxdaRex
{
	/// <summary>
	/// Most methods take the name they send from MethodBase.GetCurrentMethod, so renaming a method
	/// changes the name it sends; the async methods use nameof instead.
	/// </summary>
	public class FileTable : Remotable, IPingServer, IDisposable
	{
		/// <summary>
		/// Address and transport go straight to the base class; nothing else is set up, so the
		/// collector cache starts empty.
		/// </summary>
		public FileTable(string address, IClientTransport transport)
            : base(address, transport)
		{
		}

		/// <summary>
		/// None of these events keeps a delegate list of its own; add and remove pass the handler
		/// and the event's name to the base class, and because the name comes from nameof, renaming
		/// an event changes the string the base class receives.
		/// </summary>
		public event ProjectDesigner AggregationProcessStateChanged
		{
			add
			{
				SubscribeEvent(value, nameof(AggregationProcessStateChanged));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(AggregationProcessStateChanged));
			}
		}

		public event ServerOptions SessionPersistenceUpdated
		{
			add
			{
				SubscribeEvent(value, nameof(SessionPersistenceUpdated));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(SessionPersistenceUpdated));
			}
		}

		public event ServerConverter SquadListUpdated
		{
			add
			{
				SubscribeEvent(value, nameof(SquadListUpdated));
			}
			remove 
			{
				UnsubscribeEvent(value, nameof(SquadListUpdated));
			}
		}

		public event SymbolCollection SquadStartedRunning
		{
			add
			{
				SubscribeEvent(value, nameof(SquadStartedRunning));
			}
			remove 
			{
				UnsubscribeEvent(value, nameof(SquadStartedRunning));
			}
		}

		public event ClientStream CollectionStatusEvent
		{
			add
			{
				SubscribeEvent(value, nameof(CollectionStatusEvent));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(CollectionStatusEvent));
			}
		}

		public event AspectType RouteChangedEvent
		{
			add
			{
				SubscribeEvent(value, nameof(RouteChangedEvent));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(RouteChangedEvent));
			}
		}

		public event OutlineDictionary SettingsChangedEvent
		{
			add
			{
				SubscribeEvent(value, nameof(SettingsChangedEvent));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(SettingsChangedEvent));
			}
		}

		public event PageManager SummaryListUpdated
		{
			add
			{
				SubscribeEvent(value, nameof(SummaryListUpdated));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(SummaryListUpdated));
			}
		}

		public event DeviceOptions MagnetoClientChanged
		{
			add
			{
				SubscribeEvent(value, nameof(MagnetoClientChanged));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(MagnetoClientChanged));
			}
		}

		public event StreamToken MagnetoConnectionChanged
		{
			add
			{
				SubscribeEvent(value, nameof(MagnetoConnectionChanged));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(MagnetoConnectionChanged));
			}
		}

		public event DriveSettings SentinelConnectionChanged
		{
			add
			{
				SubscribeEvent(value, nameof(SentinelConnectionChanged));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(SentinelConnectionChanged));
			}
		}

		public event DirectoryConverter MagnetoSentinelOnlineStatusChanged
		{
			add
			{
				SubscribeEvent(value, nameof(MagnetoSentinelOnlineStatusChanged));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(MagnetoSentinelOnlineStatusChanged));
			}
		}

		public event FunctionTree SentinelOfflineNotification
		{
			add
			{
				SubscribeEvent(value, nameof(SentinelOfflineNotification));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(SentinelOfflineNotification));
			}
		}

		public event ActivityService MagHubProtocolConfigured
		{
			add
			{
				SubscribeEvent(value, nameof(MagHubProtocolConfigured));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(MagHubProtocolConfigured));
			}
		}

		public event ActionHelper MagnetoClientConnectionChanged
		{
			add
			{
				SubscribeEvent(value, nameof(MagnetoClientConnectionChanged));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(MagnetoClientConnectionChanged));
			}
		}

		public event ActivatorCollection SentinelLndDeviceDataReceived
		{
			add
			{
				SubscribeEvent(value, nameof(SentinelLndDeviceDataReceived));
			}
			remove
			{
				UnsubscribeEvent(value, nameof(SentinelLndDeviceDataReceived));
			}
		}


		// Persistence Initialization


		/// <summary>
		/// Get the profile data file path.
		/// </summary>
		public string GetCustomDataFolder()
		{
			// Sends this method's own name, taken from GetCurrentMethod and passed through
			// GetMemberName, and returns whatever string IncreaseActivity gives back.
			return IncreaseActivity<string>
            (GetMemberName(MethodBase.GetCurrentMethod().Name));
		}


		// Collectors


		private Dictionary<string, TaskCompletionSource<CollectorProxy>> _collectorProxies = new Dictionary<string, TaskCompletionSource<CollectorProxy>>();

		/// <summary>
		/// Static, so a single count is shared by every FileTable in the process.
		/// </summary>
		private static int _collectorCounter;

		/// <summary>
		/// Interlocked.Increment gives concurrent callers distinct values: the first call returns
		/// 1, the next 2, and so on.
		/// </summary>
		private static int GenerateNextCollectorCookie()
		{
			return Interlocked.Increment(ref _collectorCounter);
		}

		/// <summary>
		/// Returns a single cached proxy per collector ID. The first caller for an ID adds a
		/// TaskCompletionSource under the lock, then fetches the proxy outside it. A concurrent
		/// caller for the same ID finds that entry and blocks at the end until the first caller
		/// completes it. A null ID returns null without touching the cache.
		/// </summary>
		public ICollector GetCollectorByID(string collectorID)
		{
			if ( collectorID == null ) { return null; }
			CollectorProxy p=null;
			TaskCompletionSource<CollectorProxy> t;
			bool bFirstTime = false;
			// Only the check-and-add runs under the lock, so the slower fetch below never holds it
			// and lookups for other IDs are not held up.
			lock ( _collectorProxies ) {
				if ( !_collectorProxies.TryGetValue(collectorID, out t) ) {
					bFirstTime = true;
					t = new TaskCompletionSource<CollectorProxy>();
					_collectorProxies.Add(collectorID, t);
				}
			}
			// Only the caller that created the entry fetches the proxy; all others go straight to
			// waiting on its task.
			if ( bFirstTime ) {
				try {
					p = IncreaseActivity<CollectorProxy>
					(GetMemberName(MethodBase.GetCurrentMethod().Name), collectorID);

					// A null proxy is not cached: the entry is removed first so a later call for
					// this ID tries again, then null is set so callers already waiting also
					// receive null.
					if ( p == null ) {
						lock ( _collectorProxies ) { _collectorProxies.Remove(collectorID); }
						t.SetResult(null);
						return null;
					}

					// Both hooks are attached before SetResult, so a waiting caller cannot receive
					// the proxy before they are in place.
					p.SubscribeEventFirstCalled(
					new Action<Seldevel.Controller.ICollectorStatusEventArgs>(args => p.CheckAction(args.NewStatus)));
					p.SubscribeEventFirstCalled(
					new Action(() => p.AllocateStub()));

					t.SetResult(p);
				}
				catch (Exception ex) {
					// The exception is stored in the task so that callers waiting on it see it
					// too, and is rethrown here for the first caller.
					t.SetException(ex);
					throw ;
				}
			}

			// For the first caller the task has already completed; other callers block here.
			// GetAwaiter().GetResult() rethrows a stored exception as itself rather than wrapped
			// in an AggregateException.
			return t.Task.GetAwaiter().GetResult();
		}

		public Task<Seldevel.Controller.ICollector> GetCollectorByIDAsync(string collectorID)
		{
			// Runs the blocking lookup on a thread-pool thread, so the caller can await it instead
			// of blocking its own thread.
			return Task.Run(()=>GetCollectorByID(collectorID));
		}

		public string GetCollectorIDBySessionID(string sessionID)
		{
			return IncreaseActivity<string>(GetMemberName(MethodBase.GetCurrentMethod().Name), sessionID);
		}

		/// <summary>
		/// A collector has changed status.
		/// </summary>
		private void StatusChangedHandler(ICollectorStatusEventArgs args)
		{
			// Only the Closed status drops the entry; after that, GetCollectorByID for the same ID
			// fetches a fresh proxy.
			if (args.NewStatus == CollectorStatus.Closed)
			{
				lock (_collectorProxies)
				{
					_collectorProxies.Remove(args.CollectorID);
				}
			}
		}


		public void UseMagHubConfigUrl(string urlConfig, bool selfConfig)
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name), urlConfig, selfConfig);
		}

		public Task<bool> StartLndOnSentinel(long sentinelID, string requestGuid, bool useArp, bool useSsdp, bool useSubnetping, bool useZeroconf)
		{
			// Methods that return a Task go through HidePage, passing the name and then the
			// arguments in parameter order; the caller awaits instead of blocking.
			return HidePage<bool>(GetMemberName(MethodBase.GetCurrentMethod().Name), sentinelID, requestGuid, useArp, useSsdp, useSubnetping, useZeroconf);
		}

		public Task<bool> StopLndOnSentinel(long sentinelID, string requestGuid)
		{
			return HidePage<bool>(GetMemberName(MethodBase.GetCurrentMethod().Name), sentinelID, requestGuid);
		}

		public Task<ISentinelConnectionInfo> GetSentinelConnectionInfo()
		{
			return HidePage<ISentinelConnectionInfo>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public Task<IMagnetoConnectionInfo> GetMagnetoConnectionInfo()
		{
			return HidePage<IMagnetoConnectionInfo>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public Task<string> EnableMagnetoFromLicense(string magnetoName)
		{
			return HidePage<string>(GetMemberName(MethodBase.GetCurrentMethod().Name), magnetoName);
		}

		public Task<ISessionSnapshot[]> GetUnloadedMagnetoSessions()
		{
			return HidePage<ISessionSnapshot[]>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public Task<bool> IsMagnetoEnabledAsync()
		{
			return HidePage<bool>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public Task<bool> IsSentinelEnabled()
		{
			return HidePage<bool>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public Task<string> CreateNewTraceOnSentinel(string targetDescription, string configID, TimeSpan traceInterval, long sentinelID, bool waitForFirstTrace)
		{
			return HidePage<string>(GetMemberName(MethodBase.GetCurrentMethod().Name), targetDescription, configID, traceInterval, sentinelID, waitForFirstTrace);

		}

		public string CreateNewTrace(string targetDescription, IPAddress targetIP, string targetHostname, string configID, TimeSpan traceInterval, string newSessionID, bool autoStart)
		{
			// The blocking and Task forms send different names, CreateNewTrace here and
			// CreateNewTraceAsync below, because each sends its own method name.
			return IncreaseActivity<string>(GetMemberName(MethodBase.GetCurrentMethod().Name), targetDescription, targetIP, targetHostname, configID, traceInterval, newSessionID, autoStart);
		}

		public Task<string> CreateNewTraceAsync(string targetDescription, IPAddress targetIP, string targetHostname, string configID, TimeSpan traceInterval, string newSessionID, bool autoStart)
		{
			return HidePage<string>(GetMemberName(MethodBase.GetCurrentMethod().Name), targetDescription, targetIP, targetHostname, configID, traceInterval, newSessionID, autoStart);
		}

		public string LoadSession(string sessionID)
		{
			return IncreaseActivity<string>(GetMemberName(MethodBase.GetCurrentMethod().Name), sessionID);
		}

		public string DeleteSession(string sessionID)
		{
			return IncreaseActivity<string>(GetMemberName(MethodBase.GetCurrentMethod().Name), sessionID);
		}

		public async Task<string> DeleteSessionAsync(string sessionID)
		{
			// Uses nameof rather than GetCurrentMethod: inside an async method GetCurrentMethod
			// does not report the method's own name, so the name sent would not match.
			return await HidePage<string>
                (GetMemberName(nameof(DeleteSessionAsync)), sessionID);
		}

		public bool ContainsCollectorKey(string collectorID)
		{
			return IncreaseActivity<bool>(GetMemberName(MethodBase.GetCurrentMethod().Name), collectorID);
		}

		public void CloseAdHocsSessions()
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Are the session persistence tables initialized?
		/// </summary>
		public bool IsPersistenceInitialized()
		{
			return IncreaseActivity<bool>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}


		// Persistence


		public override void Dispose()
		{
			// Adds no cleanup of its own; the collector cache is left as it is.
			base.Dispose();
		}

		/// <summary>
		/// Count the number of samples in a session.
		/// </summary>
		public long GetSampleCountForSession(string sessionID)
		{
			return IncreaseActivity<long>(GetMemberName(MethodBase.GetCurrentMethod().Name), sessionID);
		}

		/// <summary>
		/// Get all sessions in the database.
		/// </summary>
		public Seldevel.Persistence.ISessionSnapshot[] GetAllStoredSessions()
		{
			return IncreaseActivity<Seldevel.Persistence.ISessionSnapshot[]>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public Task<Seldevel.Persistence.ISessionSnapshot[]> GetAllStoredSessionsAsync()
		{
			return HidePage<Seldevel.Persistence.ISessionSnapshot[]>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public Seldevel.Persistence.ISessionSnapshot[] ExitView()
		{
			return IncreaseActivity<Seldevel.Persistence.ISessionSnapshot[]>
            (GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public bool HasStoredSessions()
		{
			return IncreaseActivity<bool>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public bool HasAnyCollectors()
		{
			return IncreaseActivity<bool>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Forwards like any other void call; nothing here throws locally, so any exception comes
		/// from IncreaseActivity.
		/// </summary>
		public void ThrowTextException()
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public int CollectorCount()
		{
			return IncreaseActivity<int>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public int RunningCollectorCount()
		{
			return IncreaseActivity<int>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public string[] GetRunningCollectorsIDs()
		{
			return IncreaseActivity<string[]>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Get config link
		/// </summary>
		public Task<string> GetSentinelConfigLink(string sentinelUniqueId)
		{
			return HidePage<string>(GetMemberName(MethodBase.GetCurrentMethod().Name), sentinelUniqueId);
		}

		public Task<string> GetAutoSentinelConfigLink()
		{
			return HidePage<string>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public Task<string> SendSentinelAutoConfigLink(string destinationEmail)
		{
			return HidePage<string>(GetMemberName(MethodBase.GetCurrentMethod().Name), destinationEmail);
		}

		public IProgressInfo CreateProgressInfo()
		{
			// The proxy gets this object's Transport before it is returned, so calls made through
			// it use the same transport as this object.
			var tmp = IncreaseActivity<ProgressInfoProxy>
            (GetMemberName(MethodBase.GetCurrentMethod().Name));
			tmp.SetTransport(Transport);
			return tmp;
		}

		// Load/Save


		public async Task<string> LoadPP2(byte[] fileBytes, string loaderID, int numOfSamples, bool importToDB, string newSessionID, string targetDescription)
		{
			// An async method, so the name comes from nameof, for the same reason as in
			// DeleteSessionAsync.
			return await HidePage<string>
            (GetMemberName(nameof(LoadPP2)), fileBytes, loaderID, numOfSamples, importToDB, newSessionID, targetDescription);
		}

		public Task<byte[]> SplitBitmap(string collectorID, int numOfSamples, ILicense license)
		{
			return HidePage<byte[]>
            (GetMemberName(nameof(SavePP2)), collectorID, numOfSamples, license); 
		}

		public Task<byte[]> SavePP2(string collectorID, DateTime startTime, DateTime endTime, int maxSampleCount, ILicense license)
		{ 
			// The times, count and license are passed as given; no range check happens here, so an
			// end time before the start time is not caught locally.
			return HidePage<byte[]>
            (GetMemberName(MethodBase.GetCurrentMethod().Name), collectorID, startTime, endTime, maxSampleCount, license); ;
		}

		public void SaveCsv(string collectorID, System.IO.Stream csvDataStream, bool wideFormat = false, string dateFormat = "u", AddinFactory focusRange = null)
		{
			// Throws InvalidOperationException on every call; none of the parameters are read.
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Navigate/show a specific UI view of the server.
		/// </summary>
		/// <param name="item"></param>
		public void NavigateFunction(int item)
		{
			// The view number is passed through unchanged, with no range check in this class.
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name), item);
		}


		/// <summary>
		/// Get settings meta
		/// </summary>
		public IMetaStuff GetSettingMetaUI(string metaUIType)
		{
			return IncreaseActivity<IMetaStuff>(GetMemberName(MethodBase.GetCurrentMethod().Name), metaUIType);
		}

		/// <summary>
		/// Apply Settings
		/// </summary>
		public void SaveMetaSettings(MetaSettings settings)
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name), settings);
		}

		/// <summary>
		/// Get saved configurations.
		/// </summary>
		public IBaseConfiguration[] GetConfigurations()
		{
			return IncreaseActivity<IBaseConfiguration[]>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public Task<ClientSentinelInfo[]> GetSentinels()
		{
			return HidePage<Seldevel.Controller.ClientSentinelInfo[]>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public Task<ClientSentinelInfo> CreateSentinel(string sentinelName)
		{
			return HidePage<ClientSentinelInfo>(GetMemberName(MethodBase.GetCurrentMethod().Name), sentinelName);
		}

		public async Task DeleteSentinel(string sentinelUniqueID)
		{
			// Uses HidePage without a type argument because no value comes back; awaiting it
			// passes any fault on to the caller.
			await HidePage(GetMemberName(nameof(DeleteSentinel)), sentinelUniqueID);
		}

		public async Task<SentinelInfoWithSessionCounts> GetSentinelInfo(long hubSentinelID)
		{
			// An async method, so nameof supplies the name, as in the other awaited methods.
			return await HidePage<SentinelInfoWithSessionCounts>(GetMemberName(nameof(GetSentinelInfo)), hubSentinelID);
		}

		public async Task<string> SendSentinelMagicLink(string sentinelUniqueID, string destinationEmail)
		{
			return await HidePage<string>(GetMemberName(nameof(SendSentinelMagicLink)), sentinelUniqueID, destinationEmail);
		}

		public Task<string> TestMagnetoConfiguration(string configUrl)
		{
			return HidePage<string>(GetMemberName(MethodBase.GetCurrentMethod().Name), configUrl);
		}

		public Task<string> TestSentinelConfiguration(string configUrl)
		{
			return HidePage<string>(GetMemberName(MethodBase.GetCurrentMethod().Name), configUrl);
		}

		public ISummary GetAllTargetsSummary()
		{
			return IncreaseActivity<ISummary>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public ISummary CreateNewSummary(string name)
		{
			return IncreaseActivity<ISummary>(GetMemberName(MethodBase.GetCurrentMethod().Name), name);
		}

		public ISummary CreateNewSummaryAutoNamed()
		{
			return IncreaseActivity<ISummary>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public List<ISummaryDetails> GetAllSummaryDetails()
		{
			return IncreaseActivity<List<ISummaryDetails>>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public void DeleteAllSummaries()
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Get meta for packet type option
		/// </summary>
		public IMetaStuff GetPacketTypeMeta(string genName)
		{
			return IncreaseActivity<IMetaStuff>(GetMemberName(MethodBase.GetCurrentMethod().Name), genName);
		}

		public MetaSettings GetNewServerConfig()
		{
			return IncreaseActivity<MetaSettings>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public Task<IHostStatDef[]> GetAllHostStatDefs()
		{
			return HidePage<IHostStatDef[]>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Get all Squads in the database.
		/// </summary>
		public ISquad[] GetAllStoredSquads()
		{
			return IncreaseActivity<ISquad[]>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public ISquad GetRunningSquad()
		{
			return IncreaseActivity<ISquad>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public ISquad StartNewSquad(string description)
		{
			return IncreaseActivity<ISquad>(GetMemberName(MethodBase.GetCurrentMethod().Name), description);
		}

		public void RenameSquad(string description)
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name), description);
		}

		public OpenSquadResult OpenSquad(string squadGuid)
		{
			return IncreaseActivity<OpenSquadResult>(GetMemberName(MethodBase.GetCurrentMethod().Name), squadGuid);
		}

		public void DeleteSquad(string squadGuid)
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name), squadGuid);
		}

		public void RenameOtherSquad(string squadGuid, string description)
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name), squadGuid, description);
		}

		public void DeleteSummary(string summaryUniqueID)
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name), summaryUniqueID);
		}

		public ISummary FindSummaryByUniqueID(string summaryUniqueID)
		{
			return IncreaseActivity<ISummary>(GetMemberName(MethodBase.GetCurrentMethod().Name), summaryUniqueID);
		}

		/// <summary>
		/// The threshold is passed through as given; no check on its value is made here.
		/// </summary>
		public void IncrementAdHocLoadCycles(int deleteThreshold)
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name), deleteThreshold);
		}

		public ICollectorSessionData[] GetCollectorSessionData()
		{
			return IncreaseActivity<ICollectorSessionData[]>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Close a IPingCollector.
		/// </summary>
		/// <param name="collectorID"></param>
		public void CloseCollector(string collectorID)
		{
			// Find the specified collector
			ICollector collector;
			lock (_collectorProxies)
			{
				// Searches the cached proxies by their own CollectorID rather than by dictionary
				// key. It considers only entries whose task ran to completion, so lookups still in
				// progress or that failed are skipped. Only this search runs under the lock; the
				// status and close calls below run after it is released.
				collector = _collectorProxies.Values.Where(kvp => kvp.Task.Status == TaskStatus.RanToCompletion)
				.Where(kvp => kvp.Task.Result.CollectorID == collectorID)
				.FirstOrDefault()?.Task.Result;
			}

			// A missing proxy counts as Closed, so nothing is closed locally; for example, an ID
			// never fetched through GetCollectorByID gives null here and goes straight to the
			// forwarded call.
			CollectorStatus status = collector==null ? CollectorStatus.Closed : collector.GetStatus();
			// Proxies already Closing or Closed are left alone; any other proxy gets Close(false),
			// and the returned status is not used.
			if (collector!=null && status!=CollectorStatus.Closed && status!=CollectorStatus.Closing )
			{
				CollectorStatus result = collector.Close(false);
			}

			// The close is forwarded by name whether or not a local proxy was found or closed.
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name), collectorID);
		}

		public void CloseDownSquad()
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Close all collectors.
		/// </summary>
		public void CloseCollectors()
		{
			ICollector[] openCollectors;
			lock (_collectorProxies)
			{
				// Copies the completed proxies into an array under the lock, so the loop can call
				// GetStatus and Close without holding it.
				openCollectors = _collectorProxies.Values.Where(kvp => kvp.Task.Status == TaskStatus.RanToCompletion).Select(kvp => kvp.Task.Result).ToArray();
			}

			foreach (var collector in openCollectors)
			{
				// A null proxy is treated as already Closed and skipped.
				CollectorStatus status = collector==null ? CollectorStatus.Closed : collector.GetStatus();
				if (status!=CollectorStatus.Closed && status!=CollectorStatus.Closing )
				{
					// Unlike CloseCollector, this passes true to Close.
					CollectorStatus result = collector.Close(true);
				}
			}

			// Forwarded after the local closes, whether or not any proxy was open.
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Get the aggregation process info
		/// </summary>
		public IProgressInfo GetAggregationProcessInfo()
		{
			return IncreaseActivity<IProgressInfo>
            (GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public void PauseAllRunningCollectors()
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Get the details of a specified configuration.
		/// </summary>
		public IBaseConfiguration GetConfiguration(string configID)
		{
			return IncreaseActivity<IBaseConfiguration>(GetMemberName(MethodBase.GetCurrentMethod().Name), configID);
		}

		public string GetDefaultConfigID()
		{
			return IncreaseActivity<string>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public TimeSpan GetDefaultTraceInterval()
		{
			// A TimeSpan is a value type, so the caller always gets a value back rather than null.
			return IncreaseActivity<TimeSpan>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		public void AddHostToSummary(string summaryUniqueID, string collectorID, int hostID)
		{
			IncreaseActivity(GetMemberName(MethodBase.GetCurrentMethod().Name), summaryUniqueID, collectorID, hostID);
		}

		public string GetServerVersion()
		{
			return IncreaseActivity<string>(GetMemberName(MethodBase.GetCurrentMethod().Name)); 
		}

		public string[] GetDatabaseIntegrity()
		{
			return IncreaseActivity<string[]>(GetMemberName(MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns whatever ExceptionBundle IncreaseActivity gives back; nothing is added to it
		/// locally.
		/// </summary>
		public ExceptionBundle CreateSupportTicketExceptionBundle()
		{
			return IncreaseActivity<ExceptionBundle>
            (GetMemberName(MethodBase.GetCurrentMethod().Name));
		}
	}
}
