/*
 * Manages traces and everything around them: it creates, loads, pauses, closes and deletes
 * sessions and their collectors, imports and exports PP2 and CSV data, keeps squads and summaries,
 * serves configurations and settings metadata, and works with the Magneto hub and its sentinels,
 * including LND scans and config links. Collectors are addressed by string IDs that
 * GetCollectorByID turns into ICollector objects, and GetCollectorIDBySessionID maps a session ID
 * to such an ID. Events report route, collection status, settings, session, squad, summary,
 * aggregation and connection changes.
 */
namespace Seldevel.Controller
{
	using MetaUI;
	using Alerts;
	using Common;
	using Seldevel.Licensing;
	using Model;
	using Persistence;
	using IxdaRex;
	using Remoting;
	using Settings;
	using System;
	using System.IO;
	using System.Net;
	using System.Threading.Tasks;
	using Seldevel.ExceptionManagement;

	public interface IPingServer : IDisposable
	{
		event AspectType RouteChangedEvent;

		event ClientStream CollectionStatusEvent;
		event OutlineDictionary SettingsChangedEvent;

		event ServerOptions SessionPersistenceUpdated;
		event ServerConverter SquadListUpdated;
		event SymbolCollection SquadStartedRunning;
		event PageManager SummaryListUpdated;

		event ProjectDesigner AggregationProcessStateChanged;

		event DeviceOptions MagnetoClientChanged;
		event StreamToken MagnetoConnectionChanged;
		event DriveSettings SentinelConnectionChanged;
		event DirectoryConverter MagnetoSentinelOnlineStatusChanged;

		event FunctionTree SentinelOfflineNotification;
		event ActivityService MagHubProtocolConfigured;
		event ActionHelper MagnetoClientConnectionChanged;
		event ActivatorCollection SentinelLndDeviceDataReceived;

		IProgressInfo GetAggregationProcessInfo ();
		void ThrowTextException ();
		bool IsPersistenceInitialized ();
		Task<ISentinelConnectionInfo> GetSentinelConnectionInfo ();
		Task<IMagnetoConnectionInfo> GetMagnetoConnectionInfo ();
		Task<bool> IsMagnetoEnabledAsync();
		Task<bool> IsSentinelEnabled ();
		/// <summary>
		/// Each bool turns one discovery protocol on for the scan; StopLndOnSentinel needs the same
		/// sentinel ID and request GUID.
		/// </summary>
		Task<bool> StartLndOnSentinel ( long sentinelID, string requestGuid, bool useArp, bool useSsdp, bool useSubnetping, bool useZeroconf );
		Task<bool> StopLndOnSentinel ( long sentinelID, string requestGuid );
		void UseMagHubConfigUrl ( string urlConfig, bool selfConfig );

		string LoadSession ( string sessionID );

		/// <summary>
		/// autoStart decides whether collection begins right away; newSessionID is supplied by the
		/// caller, and CreateNewTraceAsync takes the same arguments.
		/// </summary>
		string CreateNewTrace (
			string targetDescription,
			IPAddress targetIP,
			string targetHostname,
			string configID,
			TimeSpan traceInterval,
			string newSessionID,
			bool autoStart
		);

		Task<string> CreateNewTraceAsync (
			string targetDescription,
			IPAddress targetIP,
			string targetHostname,
			string configID,
			TimeSpan traceInterval,
			string newSessionID,
			bool autoStart
		);

		/// <summary>
		/// Creates the trace on a sentinel chosen by its long ID, so no IP, hostname or session ID
		/// is passed.
		/// </summary>
		Task<string> CreateNewTraceOnSentinel (
			string targetDescription,
			string configID,
			TimeSpan traceInterval,
			long sentinelID, bool waitForFirstTrace );

		string GetCustomDataFolder ();
		ICollector GetCollectorByID(string collectorID);
		Task<ICollector> GetCollectorByIDAsync ( string collectorID );
		string GetCollectorIDBySessionID ( string sessionID );

		bool ContainsCollectorKey ( string collectorID );
		bool HasAnyCollectors ();
		int CollectorCount ();

		string[] GetDatabaseIntegrity ();
		void CloseCollector ( string collectorID );
		int RunningCollectorCount ();

		// An ICollector is not marshalable, but these strings are.
		string[] GetRunningCollectorsIDs ();
		void PauseAllRunningCollectors ();
		ICollectorSessionData[] GetCollectorSessionData ();

		IProgressInfo CreateProgressInfo ();

		/// <summary>
		/// Imports a PP2 file from raw bytes; the caller supplies the loader ID, sample count, a
		/// database-import flag, the new collector ID and the target description.
		/// </summary>
		Task<string> LoadPP2 (
			byte[] fileBytes,
			string loaderID,
			int numOfSamples,
			bool importToDB,
			string newCollectorID,
			string targetDescription );

		/// <summary>
		/// Exports a collector's samples in the time window as PP2 bytes, capped by maxSampleCount,
		/// with the license passed along.
		/// </summary>
		Task<byte[]> SavePP2 ( string collectorID, DateTime startTime, DateTime endTime, int maxSampleCount, ILicense license );
		/// <summary>
		/// Writes into the caller's stream; by default narrow format, the "u" universal sortable
		/// date pattern and no focus range.
		/// </summary>
		void SaveCsv(string collectorID, Stream csvDataStream, bool wideFormat = false, string dateFormat = "u", AddinFactory focusRange = null);

		// session management actions
		void CloseAdHocsSessions ();

		string DeleteSession ( string sessionID );
		Task<string> DeleteSessionAsync(string sessionID);

		ISessionSnapshot[] GetAllStoredSessions ();
		Task<ISessionSnapshot[]> GetAllStoredSessionsAsync();
		long GetSampleCountForSession ( string sessionID );
		Task<ISessionSnapshot[]> GetUnloadedMagnetoSessions ();
		ISquad[] GetAllStoredSquads ();
		ISquad GetRunningSquad ();

		void IncrementAdHocLoadCycles ( int deleteThreshold );

		ISquad StartNewSquad ( string description );

		/// <summary>
		/// RenameSquad takes no GUID, while RenameOtherSquad names its squad by GUID.
		/// </summary>
		void RenameSquad ( string description );
		void RenameOtherSquad( string squadGuid, string description );
		/// <summary>
		/// Returns an OpenSquadResult whose status is Success, SquadNotFound or AlreadyOpen.
		/// </summary>
		OpenSquadResult OpenSquad ( string squadGuid );
		void DeleteSquad ( string squadGuid );

		IMetaStuff GetSettingMetaUI ( string metaUIType );
		MetaSettings GetNewServerConfig ();

		IMetaStuff GetPacketTypeMeta ( string genName );

		void SaveMetaSettings ( MetaSettings settings );

		IBaseConfiguration[] GetConfigurations ();

		/// <summary>
		/// Sentinel management: list, create by name, delete by unique ID, and read one with
		/// session counts by its hub ID.
		/// </summary>
		Task<ClientSentinelInfo[]> GetSentinels();
		Task<ClientSentinelInfo> CreateSentinel(string sentinelName);
		Task DeleteSentinel ( string sentinelUniqueID );
		Task<SentinelInfoWithSessionCounts> GetSentinelInfo(long hubSentinelID);

		Task<string> EnableMagnetoFromLicense ( string magnetoName );
		Task<string> GetSentinelConfigLink(string sentinelUniqueId);
		Task<string> SendSentinelMagicLink(string sentinelUniqueID, string destinationEmail);
		Task<string> TestMagnetoConfiguration(string configUrl);
		Task<string> TestSentinelConfiguration(string configUrl);

		Task<string> GetAutoSentinelConfigLink();
		Task<string> SendSentinelAutoConfigLink(string destinationEmail);

		void CloseCollectors ();
		void CloseDownSquad ();
		IBaseConfiguration GetConfiguration(string configID);
		string GetDefaultConfigID();
		TimeSpan GetDefaultTraceInterval();

		Task<IHostStatDef[]> GetAllHostStatDefs ();

		// Summaries
		ISummary GetAllTargetsSummary ();
		ISummary CreateNewSummary ( string description );
		ISummary CreateNewSummaryAutoNamed ();
		System.Collections.Generic.List<ISummaryDetails> GetAllSummaryDetails();
		ISummary FindSummaryByUniqueID ( string summaryUniqueID );
		/// <summary>
		/// A host is added by summary unique ID together with a collector ID and host ID.
		/// </summary>
		void AddHostToSummary ( string summaryUniqueID, string collectorID, int hostID );
		void DeleteSummary (  string summaryUniqueID );
		void DeleteAllSummaries();
		bool HasStoredSessions ();
		string GetServerVersion();

		ExceptionBundle CreateSupportTicketExceptionBundle ();
	}
}
