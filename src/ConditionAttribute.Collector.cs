using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.SessionSyncState;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Persistence;

namespace IxdaRex
{
    /// <summary>
    /// The collector as ICollector (what a client reads and does through CollectorProxy), and what
    /// the PingServer and the hub side ask of it beyond that.
    /// </summary>
    public partial class ConditionAttribute
    {
        private readonly HashSet<int> _hostsWithAlert = new HashSet<int>();
        private readonly ConcurrentDictionary<int, RegistryEditor> _hostEvents = new ConcurrentDictionary<int, RegistryEditor>();
        private readonly Subject<IMagnetoMessageForSession> _hubCommands = new Subject<IMagnetoMessageForSession>();
        private readonly ConcurrentDictionary<long, long> _sampleSetObjectIDs = new ConcurrentDictionary<long, long>();

        public event DriveProvider HostHasAlertChanged;

        public event ClientStream StatusChanged;

        public event DomainManager PersistenceModeChanged;

        public event FormSite DynamicDnsModeChanged;

        public event ActionScope CommentsChanged;

        public event SelectionOptions TargetHostChanged;

        public event Action<string> UINotice;

        /// <summary>
        /// Raised when this collector object is done with (closed or disposed), so those holding
        /// subscriptions on it let them go.
        /// </summary>
        public event Action<ConditionAttribute> ChangeFile;

        /// <summary>
        /// Signalled each time a trace is stored, so the hub side pushes what is new.
        /// </summary>
        public readonly BroadcastBlock<bool> bbv = new BroadcastBlock<bool>(signal => signal);

        /// <summary>
        /// Ranges read into memory on request (EnsureSampleRangeLoaded); the history cleaner keeps
        /// them in memory for two minutes from the request.
        /// </summary>
        public readonly List<SampleLoadRequest> ReadyForLoadTraces = new List<SampleLoadRequest>();

        /// <summary>
        /// Stored routes queued for deletion; the history cleaner does not drop them from memory.
        /// </summary>
        public readonly List<PartitionEventArgs> ReadyForDeleteContacts = new List<PartitionEventArgs>();

        public class SampleLoadRequest
        {
            public DateTime DateRequested { get; set; }

            public DateTime LoadedTo { get; set; }
        }

        public IHost TargetHost => Hosts.TargetHost;

        public string OriginalTarget
        {
            get { return SortActivity.OriginalTarget; }
            set { SortActivity.OriginalTarget = value; }
        }

        public DateTime FirstStartedAt { get; set; }

        /// <summary>
        /// The session's title: its target as given.
        /// </summary>
        public string Title => OriginalTarget;

        /// <summary>
        /// The session's ID on the hub.
        /// </summary>
        public long AllocateActivator => HubSessionID;

        /// <summary>
        /// How many samples an imported file holds.
        /// </summary>
        public int TotalSamples { get; set; }

        string IRemoteCollector.CollectorID { get { return CollectorID; } set { } }

        string IRemoteCollector.SessionID { get { return SessionID; } set { } }

        string IRemoteCollector.ConfigurationID { get { return ConfigurationID; } set { } }

        int IRemoteCollector.TargetHostID { get { return Hosts.TargetHost?.HostID ?? -1; } set { } }

        /// <summary>
        /// The key the PingServer queues and matches collectors by: the session ID.
        /// </summary>
        public string ReduceMethod() => SessionID;

        public string CopyPlugin() => SessionID;

        public string UnregisterView() => CollectorID;

        public Task<SessionPersistenceMode> GetPersistenceModeAsync() => Task.FromResult(GetPersistenceMode());

        public SessionPersistenceMode GetPersistenceMode() => SortActivity.PersistenceMode;

        public Task SetPersistenceMode(SessionPersistenceMode newMode)
        {
            var oldMode = SortActivity.PersistenceMode;
            if (oldMode != newMode)
            {
                SortActivity.LoadPackage(newMode);
                PersistenceModeChanged?.Invoke(new SessionPersistenceModeChangedEventArgs { OldMode = oldMode, NewMode = newMode });
            }
            return Task.CompletedTask;
        }

        public void SetDynamicDnsMode(DynamicDnsMode newMode)
        {
            var oldMode = SortActivity.DynamicDnsMode;
            if (oldMode == newMode)
                return;
            SortActivity.ClearTemplate(newMode);
            DynamicDnsModeChanged?.Invoke(new SessionDynamicDnsModeChangedEventArgs { OldMode = oldMode, NewMode = newMode });
        }

        public bool HostHasAlert(int hostID)
        {
            lock (_hostsWithAlert)
                return _hostsWithAlert.Contains(hostID);
        }

        public void SetHostHasAlert(int hostID, bool hasAlert)
        {
            bool changed;
            lock (_hostsWithAlert)
                changed = hasAlert ? _hostsWithAlert.Add(hostID) : _hostsWithAlert.Remove(hostID);
            if (changed)
                HostHasAlertChanged?.Invoke(new HostHasAlertChangedArgs { HostID = hostID, HasAlert = hasAlert });
        }

        public Task<CollectorStatus> GetStatusAsync() => Task.FromResult(Status);

        public string GetSentinelName() => SentinelID;

        public Task<string> GetSentinelNameAsync() => Task.FromResult(GetSentinelName());

        public IList<IComment> GetComments() => Entities.Comments.ClearOutline().Cast<IComment>().ToList();

        /// <summary>
        /// Adds, changes or removes a comment (matched by its CommentID), keeps it with a stored
        /// session, and tells listeners.
        /// </summary>
        public IComment UpdateComment(IComment comment, CommentAction action)
        {
            PaneHelper result;
            switch (action)
            {
                case CommentAction.Add:
                    result = Entities.Comments.TestDirectory(comment.Date, comment.Contents);
                    break;
                case CommentAction.Update:
                    result = Entities.Comments.ReducePlugin(comment.CommentID, comment.Contents);
                    break;
                default:
                    result = Entities.Comments.SplitClient(comment.CommentID);
                    break;
            }
            if (result == null)
                return null;
            if (_persisted)
                SortActivity.OrderIcon(result);
            CommentsChanged?.Invoke(new CommentChangedArgs { Comment = result, Action = action });
            return result;
        }

        public int FindHostByIP(IPAddress ip) => Hosts.FindHostByIP(ip)?.HostID ?? -1;

        public IHost[] GetHosts(int[] hostIDs) => Hosts.GetHostsByHostIDs(hostIDs).Cast<IHost>().ToArray();

        public string GetConfigurationName() => _pingServer.ShowVector(_configurationID)?.Name;

        public Task<string> GetConfigurationNameAsync() => Task.FromResult(GetConfigurationName());

        public Task<string> GetConfigurationIDAsync() => Task.FromResult(GetConfigurationID());

        public Task<TimeSpan> GetTraceIntervalAsync() => Task.FromResult(GetTraceInterval());

        /// <summary>
        /// The times of the first and the last sample held.
        /// </summary>
        public IDateTimeRange GetDataTemporals()
        {
            lock (Entities.SampleSets)
            {
                var times = Entities.SampleSets.SaveStore;
                return times.Count == 0 ? new DateTimeRange() : new DateTimeRange { Start = times[0], End = times[times.Count - 1] };
            }
        }

        /// <summary>
        /// A stored session reads the samples of the range into memory; an unstored one holds them
        /// all already.
        /// </summary>
        public void EnsureSampleRangeLoaded(DateTime startTime, DateTime endTime, int extraSamplesBefore, int maxSamplesToLoad)
        {
            if (_persisted)
            {
                SortActivity.SearchSelection(Entities, Hosts, startTime, endTime);
                lock (ReadyForLoadTraces)
                    ReadyForLoadTraces.Add(new SampleLoadRequest { DateRequested = DateTime.UtcNow, LoadedTo = startTime });
            }
        }

        /// <summary>
        /// The target's mean latency over the samples in the range that it answered; NaN when none.
        /// </summary>
        public float GetTargetHostAverageLatency(DateTime startTime, DateTime endTime)
        {
            var target = Hosts.TargetHost;
            var latencies = new List<float>();
            lock (Entities.SampleSets)
            {
                foreach (var sample in Entities.SampleSets.QuoteLine)
                {
                    if (sample.TraceDatime < startTime || sample.TraceDatime > endTime)
                        continue;
                    float latency;
                    if (sample.UncheckGroup(target, out latency) && latency >= 0)
                        latencies.Add(latency);
                }
            }
            return latencies.Count == 0 ? float.NaN : latencies.Average();
        }

        public bool HasBeenPersisted() => _persisted;

        /// <summary>
        /// The statistics of the given hosts (all hosts of the newest route when null) over the
        /// samples of the range, one value for each stat definition asked for.
        /// </summary>
        public IRouteHostStats GetTraceStatsByHostIDs(int[] hostIDs, DateTime startDatime, DateTime endDatime, int[] StatDefIDs)
        {
            var statDefs = _pingServer.StatDefs.UnregisterView(StatDefIDs);
            var result = new RouteHostStats();
            var configName = GetConfigurationName() ?? string.Empty;
            // The trace driver changes the samples under the lock of the entities.
            lock (Entities)
            {
                var samples = Entities.SampleSets.QuoteLine.Where(s => s.IsComplete && s.TraceDatime >= startDatime && s.TraceDatime <= endDatime).ToList();
                var route = samples.Count == 0 ? null : samples[samples.Count - 1].ReduceMethod.Hosts;
                if (route != null)
                    result.RouteHosts = route.GetHostIDs();
                var hosts = hostIDs != null ? Hosts.GetHostsByHostIDs(hostIDs).ToList() : route == null ? new List<AssistantDictionary>() : route.Values.Where(h => !h.IsEmpty()).Distinct().ToList();
                result.Stats = hosts.Select(host => (IRouteHostStat)SelectAspect(host, route, samples, statDefs, configName, startDatime, endDatime)).ToArray();
            }
            return result;
        }

        public IRouteHostStats GetTraceStats(DateTime startDatime, DateTime endDatime, int[] StatDefIDs)
        {
            return GetTraceStatsByHostIDs(null, startDatime, endDatime, StatDefIDs);
        }

        /// <summary>
        /// One host's statistics over the samples: packets sent and lost; of the replies' latency
        /// the last, minimum, average and maximum, and the jitter (the mean difference between
        /// replies that follow each other).
        /// </summary>
        private ClientStack SelectAspect(AssistantDictionary host, RouteHosts route, List<MenuList> samples, ActivityDictionary statDefs, string configName, DateTime startDatime, DateTime endDatime)
        {
            var stat = new ClientStack(host.HostID, Status, statDefs) { RangeStart = startDatime, RangeEnd = endDatime };
            int total = 0, lost = 0;
            float last = float.NaN, previous = float.NaN, jitterSum = 0;
            int jitterCount = 0;
            var replies = new List<float>();
            foreach (var sample in samples)
            {
                float latency;
                if (!sample.UncheckGroup(host, out latency) || NetworkSet.IncreaseActivity(latency))
                    continue;
                total++;
                if (NetworkSet.UncheckGroup(latency))
                {
                    lost++;
                    continue;
                }
                if (latency < 0)
                    continue;
                replies.Add(latency);
                last = latency;
                if (!float.IsNaN(previous))
                {
                    jitterSum += Math.Abs(latency - previous);
                    jitterCount++;
                }
                previous = latency;
            }
            ushort hop;
            SetStat(stat, statDefs.TotalPacketCount, total);
            SetStat(stat, statDefs.LostPacketCount, lost);
            SetStat(stat, statDefs.LastLatency, last);
            SetStat(stat, statDefs.Jitter, jitterCount == 0 ? 0f : jitterSum / jitterCount);
            SetStat(stat, statDefs.Average, replies.Count == 0 ? float.NaN : replies.Average());
            SetStat(stat, statDefs.Minimum, replies.Count == 0 ? float.NaN : replies.Min());
            SetStat(stat, statDefs.Maximum, replies.Count == 0 ? float.NaN : replies.Max());
            SetStat(stat, statDefs.HostHopNumber, route != null && route.TryGetHopNumber(host, out hop) ? hop : (ushort)0);
            SetStat(stat, statDefs.HasAlert, HostHasAlert(host.HostID));
            SetStat(stat, statDefs.CollectorStatus, Status);
            SetStat(stat, statDefs.ConfigName, configName);
            SetStat(stat, statDefs.SentinelName, SentinelID ?? string.Empty);
            return stat;
        }

        /// <summary>
        /// Sets the value of a stat that was asked for; the others are not in the values.
        /// </summary>
        private static void SetStat(ClientStack stat, IHostStatDef statDef, object value)
        {
            if (statDef != null)
                stat.SetValue(statDef, value);
        }

        /// <summary>
        /// Writes the hosts, routes and samples held to the stored session.
        /// </summary>
        public void PersistEntities(string progressLoaderID)
        {
            SortActivity.ClearOutline(Entities, Hosts);
            _persisted = true;
        }

        public IDataPointBuckets GetDataPointBuckets(int hostID, DateTime startTime, DateTime endTime, long ticksPerPoint, bool includeJitter)
        {
            return ProjectSite.ReduceMethod(this, Entities, hostID, startTime, endTime, ticksPerPoint, includeJitter);
        }

        /// <summary>
        /// The comment nearest the time, within maxDiffMinutes of it; null when there is none.
        /// </summary>
        public IComment GetComment(DateTime date, double maxDiffMinutes)
        {
            return Entities.Comments.ClearOutline()
                .Where(c => Math.Abs((c.Date - date).TotalMinutes) <= maxDiffMinutes)
                .OrderBy(c => Math.Abs((c.Date - date).Ticks))
                .FirstOrDefault();
        }

        public IHostEvents GetHostEvents(int hostID) => _hostEvents.GetOrAdd(hostID, id => new RegistryEditor(id, Transport));

        public void ReResolveDnsName(int hostID)
        {
            var host = Hosts.GetHostByHostID(hostID);
            if (host != null)
                Hosts.BeginResolveDnsName(host);
        }

        public void RenameHost(int hostID, string newName)
        {
            var host = Hosts.GetHostByHostID(hostID);
            if (host != null)
                Hosts.SetAliasName(host, newName);
        }

        /// <summary>
        /// The hub commands this viewer-side collector sends for its session.
        /// </summary>
        public IObservable<IMagnetoMessageForSession> ToggleTemplate() => _hubCommands;

        /// <summary>
        /// What this collector holds for the hub: the newest host update, route, comment update and
        /// sample set.
        /// </summary>
        public SentinelSessionSyncState FormatImage()
        {
            lock (Entities.SampleSets)
            {
                var last = Entities.SampleSets.QuoteLine.LastOrDefault();
                return new SentinelSessionSyncState
                {
                    SessionID = HubSessionID,
                    SessionUniqueID = SessionID,
                    OriginalTarget = OriginalTarget,
                    TraceInterval = (long)TraceInterval.TotalMilliseconds,
                    LastHostUpdateID = Hosts.LastUpdateNumber,
                    LastRouteID = Entities.Routes.UncheckGroup,
                    LastCommentUpdateID = Entities.Comments.ReduceMethod,
                    LastSampleSetID = last?.TraceNumber ?? 0
                };
            }
        }

        /// <summary>
        /// The routes after fromRouteID up to toRouteID.
        /// </summary>
        public IEnumerable<PartitionEventArgs> FreeTreeNode(long fromRouteID, long toRouteID)
        {
            lock (Entities)
                return Entities.Routes.UpdateMemory.Where(r => r.RouteID > fromRouteID && r.RouteID <= toRouteID).OrderBy(r => r.RouteID).ToList();
        }

        /// <summary>
        /// The comments changed since the update number.
        /// </summary>
        public IEnumerable<PaneHelper> PrintDatabase(long fromUpdateNumber) => Entities.Comments.DisconnectLine(fromUpdateNumber);

        /// <summary>
        /// The sample sets after fromTraceNumber up to toTraceNumber.
        /// </summary>
        public IEnumerable<MenuList> SplitAspect(long fromTraceNumber, long toTraceNumber)
        {
            lock (Entities.SampleSets)
                return Entities.SampleSets.QuoteLine.Where(s => s.TraceNumber > fromTraceNumber && s.TraceNumber <= toTraceNumber).ToList();
        }

        /// <summary>
        /// The target host moved to a new address.
        /// </summary>
        public void AllocateStub(IPAddress address, AddressTuple target)
        {
            var host = Hosts.TargetHost;
            if (host == null || address == null)
                return;
            Hosts.SetIPAddress(host, address);
            TargetHostChanged?.Invoke(new TargetHostChangedArgs { CollectorID = CollectorID, HostID = host.HostID, IPAddress = address });
        }

        /// <summary>
        /// Keeps a sample set the hub sent under its hub object ID, and in the stored session.
        /// </summary>
        public void DeployRegistry(EditorInvoker hub, MenuList sampleSet, long objectID)
        {
            _sampleSetObjectIDs[sampleSet.TraceNumber] = objectID;
            if (_persisted)
                SortActivity.LoadBitmap(sampleSet, Entities, Hosts);
        }

        /// <summary>
        /// A hop the hub sent, raised as if traced here.
        /// </summary>
        public void ProcessConfig(ITraceEventArgs hop)
        {
            OnTraceHop(hop);
        }

        /// <summary>
        /// An exception reported for this session from elsewhere (a Sentinel).
        /// </summary>
        public void AddVector(Exception exception)
        {
            TestProcess?.Invoke(exception);
        }

        /// <summary>
        /// The samples held in the range (all of them when neither end is given), with their hosts
        /// and routes; null when none is held.
        /// </summary>
        public SessionExport ExitView(DateTime startTime, DateTime endTime)
        {
            var whole = startTime == default(DateTime) && endTime == default(DateTime);
            MenuList[] samples;
            lock (Entities.SampleSets)
                samples = Entities.SampleSets.QuoteLine.Where(s => whole || s.TraceDatime >= startTime && s.TraceDatime <= endTime).ToArray();
            if (samples.Length == 0)
                return null;
            return new SessionExport
            {
                Samples = samples,
                Hosts = Hosts.GetHostsCopy(),
                Routes = samples.Select(s => s.ReduceMethod).Distinct().ToArray(),
                Collector = this,
                Range = whole ? null : new AddinFactory { Start = startTime.Ticks, End = endTime.Ticks }
            };
        }

        /// <summary>
        /// Takes over a stored session and loads what it holds.
        /// </summary>
        public void ExtractDirectory(EmulatorLoader session)
        {
            FormatAspect(session);
            DateTime start, end;
            session.ReducePlugin(Entities, Hosts, out start, out end);
        }

        /// <summary>
        /// The stored aggregation requests of the session, which replace a full aggregation.
        /// </summary>
        public void DisposeComponent(ConnectionStream options)
        {
            AggregationOptions = options;
            EntireDataAggregationRequired = false;
        }

        public ConnectionStream AggregationOptions { get; private set; }

        /// <summary>
        /// Aggregates the session's stored samples again, reporting to progress when given.
        /// </summary>
        public void SortDockingPane(ProgressInfo progress)
        {
            if (_persisted)
                SortActivity.IncreaseActivity(Entities, Hosts, progress);
            EntireDataAggregationRequired = false;
        }

        /// <summary>
        /// The pause before an imported session's first trace, in milliseconds.
        /// </summary>
        public void LoadPackage(long startDelayMilliseconds)
        {
            ImportStartDelay = TimeSpan.FromMilliseconds(startDelayMilliseconds);
        }

        public TimeSpan ImportStartDelay { get; private set; }

        public override void Dispose()
        {
            if (Status != CollectorStatus.Closed)
                Close(false);
            ChangeFile?.Invoke(this);
            _hubCommands.OnCompleted();
            bbv.Complete();
            foreach (var hostEvents in _hostEvents.Values)
                hostEvents.Dispose();
            base.Dispose();
        }
    }
}
