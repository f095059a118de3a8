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

	/// <summary>
	/// Client-side proxy of a collector. It arrives in place of the server's collector (which
	/// names it as its surrogate) carrying the collector's IDs; each member forwards its own name
	/// and arguments to that collector's service.
	/// </summary>
	[ConstructClass(ConstructType.All)]
	public class CollectorProxy : Remotable, ICollector, IRemoteCollector
	{
		CollectorStatus? status;
		IHost targetHost;

		public CollectorProxy()
		{
		}

		/// <summary>
		/// A collector sent to a client arrives as this proxy, with its identity and its service's
		/// ContractID.
		/// </summary>
		public static implicit operator CollectorProxy(ConditionAttribute collector)
		{
			return new CollectorProxy
			{
				ContractID = collector.ContractID,
				CollectorID = collector.CollectorID,
				TargetHostID = collector.Hosts.TargetHost?.HostID ?? -1,
				SessionID = collector.SessionID,
				ConfigurationID = collector.ConfigurationID,
				OriginalTarget = collector.OriginalTarget,
				FirstStartedAt = collector.FirstStartedAt,
				SentinelID = collector.SentinelID,
				HubSentinelID = collector.HubSentinelID
			};
		}

		/// <summary>
		/// A proxy never turns back into the collector it stands for.
		/// </summary>
		public static implicit operator ConditionAttribute(CollectorProxy proxy)
		{
			return null;
		}

		public string CollectorID { get; set; }
		public int TargetHostID { get; set; }
		public string SessionID { get; set; }
		public string ConfigurationID { get; set; }
		public string OriginalTarget { get; set; }
		public DateTime FirstStartedAt { get; set; }
		public string SentinelID { get; set; }
		public long HubSentinelID { get; set; }

		public IHost TargetHost
		{
			get { return targetHost ?? (targetHost = GetTargetHost()); }
		}

		/// <summary>
		/// Keeps the status the server last reported, so GetStatus needs no call.
		/// </summary>
		public void CheckAction(CollectorStatus newStatus)
		{
			status = newStatus;
		}

		/// <summary>
		/// Forgets the target host, which is fetched again on next use.
		/// </summary>
		public void AllocateStub()
		{
			targetHost = null;
		}

		/// <summary>
		/// Subscribes a handler of the proxy's own before any other: one taking the status
		/// arguments to StatusChanged, a parameterless one to TargetHostChanged.
		/// </summary>
		public void SubscribeEventFirstCalled(Delegate handler)
		{
			if (handler.Method.GetParameters().Length == 0)
				SubscribeEvent(new SelectionOptions(args => handler.DynamicInvoke()), nameof(TargetHostChanged));
			else
				SubscribeEvent(new ClientStream(args => handler.DynamicInvoke(args)), nameof(StatusChanged));
		}

		public bool RequiresEntireDataAggregation()
		{
			return IncreaseActivity<bool>(GetMemberName(nameof(RequiresEntireDataAggregation)));
		}

		public CollectorStatus GetStatus()
		{
			return status ?? (CollectorStatus)(status = IncreaseActivity<CollectorStatus>(GetMemberName(nameof(GetStatus))));
		}

		public event DriveProvider HostHasAlertChanged
		{
			add { SubscribeEvent(value, nameof(HostHasAlertChanged)); }
			remove { UnsubscribeEvent(value, nameof(HostHasAlertChanged)); }
		}

		public event ControlSite TraceHopEvent
		{
			add { SubscribeEvent(value, nameof(TraceHopEvent)); }
			remove { UnsubscribeEvent(value, nameof(TraceHopEvent)); }
		}

		public event ClientStream StatusChanged
		{
			add { SubscribeEvent(value, nameof(StatusChanged)); }
			remove { UnsubscribeEvent(value, nameof(StatusChanged)); }
		}

		public event DomainManager PersistenceModeChanged
		{
			add { SubscribeEvent(value, nameof(PersistenceModeChanged)); }
			remove { UnsubscribeEvent(value, nameof(PersistenceModeChanged)); }
		}

		public event FormSite DynamicDnsModeChanged
		{
			add { SubscribeEvent(value, nameof(DynamicDnsModeChanged)); }
			remove { UnsubscribeEvent(value, nameof(DynamicDnsModeChanged)); }
		}

		public event ActionScope CommentsChanged
		{
			add { SubscribeEvent(value, nameof(CommentsChanged)); }
			remove { UnsubscribeEvent(value, nameof(CommentsChanged)); }
		}

		public event PackageStack HostNameChanged
		{
			add { SubscribeEvent(value, nameof(HostNameChanged)); }
			remove { UnsubscribeEvent(value, nameof(HostNameChanged)); }
		}

		public event PartitionSet ConfigurationChanged
		{
			add { SubscribeEvent(value, nameof(ConfigurationChanged)); }
			remove { UnsubscribeEvent(value, nameof(ConfigurationChanged)); }
		}

		public event FormDictionary TraceIntervalChanged
		{
			add { SubscribeEvent(value, nameof(TraceIntervalChanged)); }
			remove { UnsubscribeEvent(value, nameof(TraceIntervalChanged)); }
		}

		public event SelectionOptions TargetHostChanged
		{
			add { SubscribeEvent(value, nameof(TargetHostChanged)); }
			remove { UnsubscribeEvent(value, nameof(TargetHostChanged)); }
		}

		public Task<SessionPersistenceMode> GetPersistenceModeAsync()
		{
			return HidePage<SessionPersistenceMode>(GetMemberName(nameof(GetPersistenceModeAsync)));
		}

		public SessionPersistenceMode GetPersistenceMode()
		{
			return IncreaseActivity<SessionPersistenceMode>(GetMemberName(nameof(GetPersistenceMode)));
		}

		public Task SetPersistenceMode(SessionPersistenceMode newMode)
		{
			return HidePage(GetMemberName(nameof(SetPersistenceMode)), newMode);
		}

		public void SetDynamicDnsMode(DynamicDnsMode newMode)
		{
			IncreaseActivity(GetMemberName(nameof(SetDynamicDnsMode)), newMode);
		}

		public bool HostHasAlert(int hostID)
		{
			return IncreaseActivity<bool>(GetMemberName(nameof(HostHasAlert)), hostID);
		}

		public void SetHostHasAlert(int hostID, bool hasAlert)
		{
			IncreaseActivity(GetMemberName(nameof(SetHostHasAlert)), hostID, hasAlert);
		}

		public Task<CollectorStatus> GetStatusAsync()
		{
			return HidePage<CollectorStatus>(GetMemberName(nameof(GetStatusAsync)));
		}

		public string GetSentinelName()
		{
			return IncreaseActivity<string>(GetMemberName(nameof(GetSentinelName)));
		}

		public Task<string> GetSentinelNameAsync()
		{
			return HidePage<string>(GetMemberName(nameof(GetSentinelNameAsync)));
		}

		public CollectorStatus Close(bool allCollectorsClosing)
		{
			return IncreaseActivity<CollectorStatus>(GetMemberName(nameof(Close)), allCollectorsClosing);
		}

		public CollectorStatus Start()
		{
			return IncreaseActivity<CollectorStatus>(GetMemberName(nameof(Start)));
		}

		public CollectorStatus Pause()
		{
			return IncreaseActivity<CollectorStatus>(GetMemberName(nameof(Pause)));
		}

		public CollectorStatus AdminAppropriation(bool disable)
		{
			return IncreaseActivity<CollectorStatus>(GetMemberName(nameof(AdminAppropriation)), disable);
		}

		public IList<IComment> GetComments()
		{
			return IncreaseActivity<IList<IComment>>(GetMemberName(nameof(GetComments)));
		}

		public IComment UpdateComment(IComment comment, CommentAction action)
		{
			return IncreaseActivity<IComment>(GetMemberName(nameof(UpdateComment)), comment, action);
		}

		public IHost GetTargetHost()
		{
			return IncreaseActivity<IHost>(GetMemberName(nameof(GetTargetHost)));
		}

		public IHost GetHost(int hostID)
		{
			return IncreaseActivity<IHost>(GetMemberName(nameof(GetHost)), hostID);
		}

		public int FindHostByIP(IPAddress ip)
		{
			return IncreaseActivity<int>(GetMemberName(nameof(FindHostByIP)), ip);
		}

		public IHost[] GetHosts(int[] hostIDs)
		{
			return IncreaseActivity<IHost[]>(GetMemberName(nameof(GetHosts)), hostIDs);
		}

		public string GetConfigurationName()
		{
			return IncreaseActivity<string>(GetMemberName(nameof(GetConfigurationName)));
		}

		public Task<string> GetConfigurationNameAsync()
		{
			return HidePage<string>(GetMemberName(nameof(GetConfigurationNameAsync)));
		}

		public void SetConfiguration(string configID)
		{
			IncreaseActivity(GetMemberName(nameof(SetConfiguration)), configID);
		}

		public string GetConfigurationID()
		{
			return IncreaseActivity<string>(GetMemberName(nameof(GetConfigurationID)));
		}

		public Task<string> GetConfigurationIDAsync()
		{
			return HidePage<string>(GetMemberName(nameof(GetConfigurationIDAsync)));
		}

		public void SetTraceInterval(TimeSpan interval)
		{
			IncreaseActivity(GetMemberName(nameof(SetTraceInterval)), interval);
		}

		public Task<TimeSpan> GetTraceIntervalAsync()
		{
			return HidePage<TimeSpan>(GetMemberName(nameof(GetTraceIntervalAsync)));
		}

		public TimeSpan GetTraceInterval()
		{
			return IncreaseActivity<TimeSpan>(GetMemberName(nameof(GetTraceInterval)));
		}

		public IDateTimeRange GetDataTemporals()
		{
			return IncreaseActivity<IDateTimeRange>(GetMemberName(nameof(GetDataTemporals)));
		}

		public void EnsureSampleRangeLoaded(DateTime startTime, DateTime endTime, int extraSamplesBefore, int maxSamplesToLoad)
		{
			IncreaseActivity(GetMemberName(nameof(EnsureSampleRangeLoaded)), startTime, endTime, extraSamplesBefore, maxSamplesToLoad);
		}

		public float GetTargetHostAverageLatency(DateTime startTime, DateTime endTime)
		{
			return IncreaseActivity<float>(GetMemberName(nameof(GetTargetHostAverageLatency)), startTime, endTime);
		}

		public bool HasBeenPersisted()
		{
			return IncreaseActivity<bool>(GetMemberName(nameof(HasBeenPersisted)));
		}

		public IRouteHostStats GetTraceStatsByHostIDs(int[] hostIDs, DateTime startDatime, DateTime endDatime, int[] StatDefIDs)
		{
			return IncreaseActivity<IRouteHostStats>(GetMemberName(nameof(GetTraceStatsByHostIDs)), hostIDs, startDatime, endDatime, StatDefIDs);
		}

		public IRouteHostStats GetTraceStats(DateTime startDatime, DateTime endDatime, int[] StatDefIDs)
		{
			return IncreaseActivity<IRouteHostStats>(GetMemberName(nameof(GetTraceStats)), startDatime, endDatime, StatDefIDs);
		}

		public void PersistEntities(string progressLoaderID)
		{
			IncreaseActivity(GetMemberName(nameof(PersistEntities)), progressLoaderID);
		}

		public IDataPointBuckets GetDataPointBuckets(int hostID, DateTime startTime, DateTime endTime, long ticksPerPoint, bool includeJitter)
		{
			return IncreaseActivity<IDataPointBuckets>(GetMemberName(nameof(GetDataPointBuckets)), hostID, startTime, endTime, ticksPerPoint, includeJitter);
		}

		public IComment GetComment(DateTime date, double maxDiffMinutes)
		{
			return IncreaseActivity<IComment>(GetMemberName(nameof(GetComment)), date, maxDiffMinutes);
		}

		public IHostEvents GetHostEvents(int hostID)
		{
			return IncreaseActivity<IHostEvents>(GetMemberName(nameof(GetHostEvents)), hostID);
		}

		public void ReResolveDnsName(int hostID)
		{
			IncreaseActivity(GetMemberName(nameof(ReResolveDnsName)), hostID);
		}

		public void RenameHost(int hostID, string newName)
		{
			IncreaseActivity(GetMemberName(nameof(RenameHost)), hostID, newName);
		}

		public event Action<string> UINotice
		{
			add { SubscribeEvent(value, nameof(UINotice)); }
			remove { UnsubscribeEvent(value, nameof(UINotice)); }
		}

		public string GetCsvString(bool wideFormat, string dateFormat, long focusDateStart, long focusDateEnd)
		{
			return IncreaseActivity<string>(GetMemberName(nameof(GetCsvString)), wideFormat, dateFormat, focusDateStart, focusDateEnd);
		}
	}
}
