/*
 * Controls one collector and its session: identity and target host, the Start, Pause, Close and
 * AdminAppropriation steps that each return the resulting CollectorStatus, persistence and dynamic
 * DNS modes, trace interval, configuration, comments and host renames, plus reads of hosts, trace
 * statistics, latency, data buckets and CSV text. Several reads come as a synchronous method
 * paired with a Task-returning one, such as GetStatus and GetStatusAsync. Change events cover
 * status, modes, comments, host names, configuration, interval, target host, trace hops and host
 * alert flags.
 */
namespace Seldevel.Controller
{
	using Alerts;
	using Model;
	using Persistence;
	using IxdaRex;
	using Remoting;
	using Settings;
	using Seldevel.Common;
	using System;
	using System.Collections.Generic;
	using System.Net;
	using System.Threading.Tasks;

	public interface ICollector
	{
		IHost TargetHost { get; }
		string CollectorID { get; }
		string SessionID { get; }
		string SentinelID { get; }
		long HubSentinelID { get; }

		string OriginalTarget { get; }
		DateTime FirstStartedAt { get; }

		bool RequiresEntireDataAggregation ();

		event DriveProvider HostHasAlertChanged;
		event ControlSite TraceHopEvent;

		event ClientStream StatusChanged;
		event DomainManager PersistenceModeChanged;
		event FormSite DynamicDnsModeChanged;
		event ActionScope CommentsChanged;

		event PackageStack HostNameChanged;

		event PartitionSet ConfigurationChanged;
		event FormDictionary TraceIntervalChanged;
		event SelectionOptions TargetHostChanged;

		Task<SessionPersistenceMode> GetPersistenceModeAsync();
		SessionPersistenceMode GetPersistenceMode();

		/// <summary>
		/// Setting the persistence mode returns a Task, while SetDynamicDnsMode returns nothing.
		/// </summary>
		Task SetPersistenceMode ( SessionPersistenceMode newMode );
		void SetDynamicDnsMode ( DynamicDnsMode newMode );

		bool HostHasAlert ( int hostID );
		void SetHostHasAlert ( int hostID, bool hasAlert );

		CollectorStatus GetStatus ();
		Task<CollectorStatus> GetStatusAsync ();
		string GetSentinelName ();
		Task<string> GetSentinelNameAsync ();
		/// <summary>
		/// Close takes a flag for the case where every collector is closing at once.
		/// </summary>
		CollectorStatus Close ( bool allCollectorsClosing );
		CollectorStatus Start ();
		CollectorStatus Pause ();
		CollectorStatus AdminAppropriation(bool disable);

		IList<IComment> GetComments ();
		/// <summary>
		/// Applies a CommentAction to the given comment and returns an IComment; ICommentChangeArgs
		/// carries the same pair.
		/// </summary>
		IComment UpdateComment ( IComment comment, CommentAction action );

		IHost GetTargetHost ();
		IHost GetHost ( int hostID );
		int FindHostByIP ( IPAddress ip );
		IHost[] GetHosts ( int[] hostIDs );

		string GetConfigurationName ();
		Task<string> GetConfigurationNameAsync();
		void SetConfiguration ( string configID );

		string GetConfigurationID ();
		Task<string> GetConfigurationIDAsync ();

		void SetTraceInterval ( TimeSpan interval );

		Task<TimeSpan> GetTraceIntervalAsync ();
		TimeSpan GetTraceInterval ();

		IDateTimeRange GetDataTemporals ();
		void EnsureSampleRangeLoaded ( DateTime startTime, DateTime endTime, int extraSamplesBefore, int maxSamplesToLoad );

		float GetTargetHostAverageLatency ( DateTime startTime, DateTime endTime );

		bool HasBeenPersisted ();

		IRouteHostStats GetTraceStatsByHostIDs(
			int[] hostIDs,
			DateTime startDatime, DateTime endDatime, int[] StatDefIDs );

		IRouteHostStats GetTraceStats (
			DateTime startDatime, DateTime endDatime, int[] StatDefIDs);

		void PersistEntities ( string progressLoaderID );

		/// <summary>
		/// ticksPerPoint is a long tick count per point; with DateTime's 100-nanosecond ticks,
		/// one-minute points take 600,000,000.
		/// </summary>
		IDataPointBuckets GetDataPointBuckets(int hostID, DateTime startTime, DateTime endTime, long ticksPerPoint, bool includeJitter);

		IComment GetComment(DateTime date, double maxDiffMinutes);
		IHostEvents GetHostEvents(int hostID);
		void ReResolveDnsName ( int hostID );
		void RenameHost(int hostID, string newName);

		event Action<string> UINotice;

		/// <summary>
		/// The focus range arrives as two long values, not DateTime, next to the format flags.
		/// </summary>
		string GetCsvString ( bool wideFormat, string dateFormat, long focusDateStart, long focusDateEnd );
	}
}
