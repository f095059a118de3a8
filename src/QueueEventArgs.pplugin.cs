using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.ExceptionManagement;
using Seldevel.Licensing;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Persistence;
using Seldevel.Settings;

namespace IxdaRex
{
    public partial class QueueEventArgs : Remoting.RemotableService, IDisposable, IPingServer
    {
        #region Public Event Handlers

        protected virtual void ClearOutline(ITraceEventArgs traceArgs)
        {
            var handler = traceCompleteEvent;
            if (handler != null) handler(traceArgs);
        }

        #endregion Event Handlers

        #region Properties

        protected ConcurrentDictionary<string, ConditionAttribute> Collectors
        {
            get { return collectorsById; }
            private set { collectorsById = value; }
        }

        /// <summary>
        /// Gets the dictionary of statistic definitions for IxdaRex.
        /// </summary>
        public ActivityDictionary StatDefs
        {
            get { return statDefs; }
        }

        /// <summary>
        /// Gets a full path inside the application data folder.
        /// </summary>
        public string ReplaceOutline
        {
            get { return Path.Combine(PackageManager.ProductInfo.AppDataFolder, ImageStream.ReduceMethod(76336)); }
        }

        /// <summary>
        /// Gets the current setting storage (settings for IxdaRex engine)
        /// </summary>
        public SettingStorage UpdatePath
        {
            get { return bhz; }
        }
        #endregion Properties

        #region Framework

        public void PublishTreeNode(Func<ToolbarTable> action)
        {
            bib = action;
        }

        /// <summary>
        /// Gets the collectors running on a Sentinel.
        /// </summary>
        public ICollection<ConditionAttribute> SortSymbol()
        {
            return sentinelCollectors.Values;
        }

        /// <summary>
        /// Configures the maghub protocol from the specified configuration URL.
        /// </summary>
        public void UseMagHubConfigUrl(string urlConfig, bool selfConfig)
        {
            try
            {
                SettingStorage.UseMagHubConfigUrl(urlConfig);
                bgj.DeleteDevice(true);
                bhs?.Invoke(new MaghubProtocolConfiguredArgs { SelfConfiguredMagneto = selfConfig });
            }
            catch (Exception ex)
            {
                bhb?.Invoke(ex);
            }
        }

        public bool InsertFunction()
        {
            return SettingStorage.betaEnded;
        }

        /// <summary>
        /// Creates an exception bundle used for support tickets.
        /// </summary>
        public ExceptionBundle CreateSupportTicketExceptionBundle()
        {
            // The exception is thrown and caught so that it carries a stack trace. The bundle is
            // then built from a new instance, which was never thrown.
            var supportException = new EmptySupportException();
            try
            {
                throw supportException;
            }
            catch
            {
            }

            var bundle = new ExceptionBundle(new EmptySupportException());
            SetExceptionBundleSystemStates?.Invoke(bundle);
            return bundle;
        }

        private void BatchBuildDomain(string sessionID)
        {
            ShowDomain(sessionID, SessionPersistenceUpdateType.NewSessionPersisted);
        }

        private void LoadPlugin(string sessionID)
        {
            ShowDomain(sessionID, SessionPersistenceUpdateType.SessionDeleted);
        }

        private void LoadEditor(List<string> sessionIDs)
        {
            foreach (var sessionID in sessionIDs)
            {
                var thisCollector = ClearDialog(sessionID);
                thisCollector?.Close(false);
            }
        }

        private void ShowDomain(string sessionID, SessionPersistenceUpdateType updateType)
        {
            sessionPersistenceUpdated?.Invoke(new SessionPersistenceUpdateArgs { UpdateType = updateType, SessionID = sessionID });
        }

        public string GetCustomDataFolder()
        {
            return SettingStorage.GetServerSettings().DatabaseFolder;
        }

        public IBaseConfiguration GetConfiguration(string configID)
        {
            // An empty string is treated like null, which means the default server configuration.
            if (configID == string.Empty)
            {
                configID = null;
            }

            return SettingStorage.GetServerConfiguration(configID);
        }

        public string GetDefaultConfigID()
        {
            return DefaultConfigurationID;
        }

        public TimeSpan GetDefaultTraceInterval()
        {
            return DefaultTraceInterval;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get Collector by ID.
        /// </summary>
        /// <returns>Collector by ID or null if collector is not found</returns>
        /// <param name="collectorID">ID of collector to get</param>
        public ICollector GetCollectorByID(string collectorID)
        {
            return collectorID != null ? SortPartition(collectorID) : null;
        }

        /// <summary>
        /// Asynchronously gets the collector by collectorID.
        /// </summary>
        /// <param name="collectorID">The collectorID of the collector to search for</param>
        /// <returns>The collector having the provided ID, or null if collector is not found</returns>
        public Task<ICollector> GetCollectorByIDAsync(string collectorID)
        {
            return Task.FromResult(GetCollectorByID(collectorID));
        }

        /// <summary>
        /// Gets the collector ID by session ID
        /// </summary>
        /// <returns>The collector ID by session ID or null if collector with session ID is not found.</returns>
        /// <param name="sessionID">Session ID of Collector.</param>
        public string GetCollectorIDBySessionID(string sessionID)
        {
            var foundCollector = RebuildVector(sessionID);
            return foundCollector != null ? foundCollector.CollectorID : null;
        }

        /// <summary>
        /// Gets the collector by session ID.
        /// </summary>
        /// <returns>The collector by session ID or null if no collector has provided sessionID.</returns>
        /// <param name="sessionID">Session ID of Collector.</param>
        public ConditionAttribute ClearDialog(string sessionID)
        {
            return RebuildVector(sessionID);
        }

        /// <summary>
        /// Asynchronously creates a new trace on a Sentinel collector.
        /// </summary>
        /// <param name="targetDescription">The description of the trace target</param>
        /// <param name="configID">ID of configuration to use with new trace</param>
        /// <param name="traceInterval">Interval of trace to use with new trace</param>
        /// <param name="sentinelID">The SentinelID of the Sentinel that the new trace will run on</param>
        /// <param name="waitForFirstTrace">true to wait until the first trace cycle is complete; otherwise, false</param>
        /// <returns>The collector ID of the new trace.</returns>
        public async Task<string> CreateNewTraceOnSentinel(string targetDescription, string configID, TimeSpan traceInterval, long sentinelID, bool waitForFirstTrace)
        {
            var thisCollector = TestTextFile(targetDescription:targetDescription, targetIP:null, targetHostname:null, configID:configID, traceInterval:traceInterval, sessionID:string.Empty, hubSessionID:0L, collectorMode:CollectorMode.Sentinel, magnetoID:null, sentinelID:sentinelID.ToString(), hubSentinelID:sentinelID, autoStart:waitForFirstTrace);
            if (waitForFirstTrace)
            {
                // Waits at most one minute for the first trace cycle. The cancellation token
                // source is never disposed.
                await thisCollector.UnregisterHandler(new CancellationTokenSource(TimeSpan.FromMinutes(1)).Token);
            }

            return thisCollector.CollectorID;
        }

        public string CreateNewTrace(string targetDescription, IPAddress targetIP, string targetHostname, string configID, TimeSpan traceInterval, string newSessionID, bool autoStart)
        {
            return TestTextFile(targetDescription:targetDescription, targetIP:targetIP, targetHostname:targetHostname, configID:configID, traceInterval:traceInterval, sessionID:newSessionID, hubSessionID:0L, collectorMode:CollectorMode.Local, magnetoID:null, sentinelID:null, hubSentinelID:0L, autoStart:autoStart).CollectorID;
        }

        public Task<string> CreateNewTraceAsync(string targetDescription, IPAddress targetIP, string targetHostname, string configID, TimeSpan traceInterval, string newSessionID, bool autoStart)
        {
            return Task.FromResult(CreateNewTrace(targetDescription, targetIP, targetHostname, configID, traceInterval, newSessionID, autoStart));
        }

        /// <summary>
        /// Creates a new trace on the provided collectorMode collector.
        /// </summary>
        /// <returns>
        /// The collector.
        /// </returns>
        /// <param name='targetDescription'>
        /// Target description.
        /// </param>
        /// <param name='targetIP'>
        /// Target IP.
        /// </param>
        /// <param name='targetHostname'>
        /// Target hostname.
        /// </param>
        /// <param name='configID'>
        /// Config ID.
        /// </param>
        /// <param name='traceInterval'>
        /// Trace interval.
        /// </param>
        /// <param name='sessionID'>
        /// Session ID.
        /// </param>
        /// <param name='hubSessionID'>
        /// Hub session ID.
        /// </param>
        /// <param name='collectorMode'>
        /// Collector mode.
        /// </param>
        /// <param name='magnetoID'>
        /// Magneto ID.
        /// </param>
        /// <param name='sentinelID'>
        /// Sentinel ID.
        /// </param>
        /// <param name='hubSentinelID'>
        /// Hub Sentinel ID.
        /// </param>
        /// <param name='autoStart'>
        /// Whether to start the collector.
        /// </param>
        private ConditionAttribute TestTextFile(string targetDescription, IPAddress targetIP, string targetHostname, string configID, TimeSpan traceInterval, string sessionID, long hubSessionID, CollectorMode collectorMode, string magnetoID, string sentinelID, long hubSentinelID, bool autoStart)
        {
            // If there is already a session with this ID, delete it
            if (!String.IsNullOrEmpty(sessionID))
            {
                // Deleting an existing session with the same ID first means the new collector
                // always starts from an empty stored session, never from old samples. This runs
                // only when a model is set; otherwise DeleteSession would throw.
                if (IsPersistenceInitialized())
                    DeleteSession(sessionID);
            }

            // The collector is built with the default configuration and interval. The explicit
            // configID and traceInterval below then override those defaults only when they were
            // supplied.
            var thisCollector = ReduceForm(collectorMode, sessionID, hubSessionID, magnetoID, sentinelID, hubSentinelID);

            if (configID != null)
            {
                thisCollector.SetConfiguration(configID);
            }

            thisCollector.SortActivity.OriginalTarget = targetDescription;

            // A zero or negative interval keeps the default from ReduceForm. LoadPP2 passes
            // TimeSpan.Zero for exactly this reason.
            if (traceInterval > TimeSpan.Zero)
                thisCollector.TraceInterval = traceInterval;

            // This stays null when persistence is not initialized, and it is still passed to
            // FormatAspect below. The collector must therefore accept a null snapshot for local
            // traces.
            EmulatorLoader sessionSnapshot = null;
            // If a model is set, make sure our session is running and our config for the session is stored
            if (IsPersistenceInitialized())
            {
                sessionSnapshot = sessionDatabase.UpdateMemory(thisCollector.SessionID, targetDescription, magnetoID, sentinelID, hubSentinelID, hubSessionID, collectorMode);
                sessionSnapshot.OriginalTarget = targetDescription;

                // Sentinel and Magneto sessions are always persisted locally. Local sessions
                // follow the StartNewSessionsAdHocMode server setting.
                if (collectorMode == CollectorMode.Sentinel || collectorMode == CollectorMode.Magneto)
                {
                    // sentinel and magneto modes are always treated as persisted
                    sessionSnapshot.LoadPackage(SessionPersistenceMode.PersistLocally);
                }
                else
                {
                    // local adhoc session should be persisted automatically if that setting is on.
                    var mode = (SettingStorage.GetServerSettings().AdHocSettings.StartNewSessionsAdHocMode)
                        ? SessionPersistenceMode.PersistLocally
                        : SessionPersistenceMode.AdHoc;

                    sessionSnapshot.LoadPackage(mode);
                }

                var enumValue = (DynamicDnsMode)SettingStorage.GetServerSettings().DynamicDnsSettings.UpdateMode;
                sessionSnapshot.ClearTemplate(enumValue);

                thisCollector.AggregateRequests = sessionDatabase.AggregateSampleRequests;
            }

            thisCollector.FormatAspect(sessionSnapshot);

            thisCollector.ReduceDialog(targetDescription, targetIP, targetHostname);

            // Sentinel and Magneto sessions dereference sessionSnapshot here. That assumes
            // persistence is initialized for those modes, or this line throws
            // NullReferenceException.
            if (collectorMode == CollectorMode.Sentinel || collectorMode == CollectorMode.Magneto)
            {
                // Entities is locked so that the snapshot can populate entities and hosts without
                // another thread reading them half-filled.
                lock (thisCollector.Entities)
                {
                    var successfullyConnected = sessionSnapshot.ClearOutline(thisCollector.Entities, thisCollector.Hosts);
                }
            }
            
            if (autoStart)
            {
                thisCollector.Start();
            }

            // The squad storage row is written after Start, so RunningState reflects whether
            // autoStart actually started the collector.
            OrderNetwork(thisCollector);

            // Sentinel collectors are not handed to allTargetsSummary. The same rule is applied in
            // InsertRegistry.
            if (collectorMode != CollectorMode.Sentinel)
            {
                if (allTargetsSummary != null)
                {
                    allTargetsSummary.SaveBuilder(thisCollector, thisCollector.UnregisterDomain, 0);
                }
            }

            return thisCollector;
        }

        /// <summary>
        /// Creates a collector in the specified mode, wires its events and registers it with this host.
        /// </summary>
        private ConditionAttribute ReduceForm(CollectorMode collectorMode, string sessionID = null, long hubSessionID = 0L, string magnetoID = null, string sentinelID = null, long hubSentinelID = 0L)
        {
            // A new collector always begins with the default interval and configuration. Callers
            // override these afterwards.
            var thisCollector = new ConditionAttribute(this, traceMgr, Transport, collectorMode, sessionID, hubSessionID);
            thisCollector.TraceInterval = DefaultTraceInterval;
            thisCollector.SetConfiguration(DefaultConfigurationID);
            // These handlers are attached before the collector is added to either dictionary.
            // Status and hop events raised from that point on reach this host.
            thisCollector.CheckLine += ViewTextFile;
            thisCollector.TraceHopEvent += UpdateMemory;
            thisCollector.FormatPartition += LoadPackage;
            thisCollector.EditEditor += ClearOutline;
            thisCollector.TestProcess += HideProcess;
            thisCollector.CheckBitmap += FreePage;
            thisCollector.ConfigurationChanged += EditGroup;
            thisCollector.TraceIntervalChanged += UncheckServer;
            thisCollector.RouteChanged += args => routeChangedEvent?.Invoke(args);

            // Sentinel collectors go into sentinelCollectors and all others into Collectors. SortPartition and
            // UnregisterNode search both, but the count and "running" methods only look at
            // Collectors.
            if (collectorMode == CollectorMode.Sentinel)
            {
                sentinelCollectors.TryAdd(thisCollector.CollectorID, thisCollector);
            }
            else
            {
                Collectors.TryAdd(thisCollector.CollectorID, thisCollector);
            }

            // Magneto collectors get -1 passed to Routes.LoadPackage, and every other mode gets 0.
            if (collectorMode == CollectorMode.Magneto)
            {
                thisCollector.Entities.Routes.LoadPackage(-1L);
            }
            else
            {
                thisCollector.Entities.Routes.LoadPackage(0L);
            }

            // bhg is raised before the Magneto and Sentinel ID checks. Subscribers can therefore
            // see a collector that is then rejected with an exception while it stays registered in
            // its dictionary.
            bhg?.Invoke(thisCollector);

            if (collectorMode == CollectorMode.Magneto)
            {
                // Magneto mode requires both sentinelID and magnetoID, and Sentinel mode requires
                // sentinelID. An empty string counts as missing.
                if (string.IsNullOrEmpty(sentinelID))
                    throw new Exception(ImageStream.ReduceMethod(76369));

                if (string.IsNullOrEmpty(magnetoID))
                    throw new Exception(ImageStream.ReduceMethod(76494));

                thisCollector.SentinelID = sentinelID;
                thisCollector.HubSentinelID = hubSentinelID;
                thisCollector.MagnetoID = magnetoID;
                bgj.GenerateConfig(thisCollector);
            }
            else if (collectorMode == CollectorMode.Sentinel)
            {
                if (string.IsNullOrEmpty(sentinelID))
                    throw new Exception(ImageStream.ReduceMethod(76617));

                thisCollector.SentinelID = sentinelID;
                thisCollector.HubSentinelID = hubSentinelID;
                bgj.CloneNetwork(thisCollector);
            }

            return thisCollector;
        }

        private void EditGroup(IConfigurationChangedArgs obj)
        {
            var thisCollector = SortPartition(obj.CollectorID);
            if (thisCollector != null)
                OrderNetwork(thisCollector);
        }

        private void UncheckServer(ITraceIntervalChangedArgs obj)
        {
            var thisCollector = SortPartition(obj.CollectorID);
            if (thisCollector != null)
                OrderNetwork(thisCollector);
        }

        /// <summary>
        /// Returns true if any collectors (in any mode) are managed by this host
        /// </summary>
        public bool HasAnyCollectors()
        {
            var thisCollector = Collectors;
            return (thisCollector != null ? thisCollector.Count : 0) > 0;
        }

        public void ThrowTextException()
        {
            try
            {
                throw new Exception(ImageStream.ReduceMethod(76744));
            } catch (Exception ex) {
                bhb?.Invoke(ex);
            }
        }
        
        /// <summary>
        /// Returns the number of local collectors (collectors managed by this PingServer instance).
        /// </summary>
        public int CollectorCount()
        {
            var thisCollector = Collectors;
            return thisCollector != null ? thisCollector.Count : 0;
        }

        public int RunningCollectorCount()
        {
            var thisCollector = Collectors;
            return thisCollector != null ? thisCollector.Count(existingCollector => existingCollector.Value.Status == CollectorStatus.Running) : 0;
        }

        private void OrderNetwork(ConditionAttribute data)
        {
            // Non-Sentinel collectors need currentSquad for their squad DbID. Without it nothing is stored.
            // Sentinel collectors always use sentinelSquad.
            if (data.bda != CollectorMode.Sentinel)
            {
                if (this.currentSquad == null)
                    return;
            }

            var squadDbID = data.bda == CollectorMode.Sentinel? this.sentinelSquad.DbID : this.currentSquad.DbID;

            // A null configuration is stored as the all-zero GUID string. The interval is
            // truncated to whole milliseconds, so an interval of 2.5 seconds becomes 2500.
            var squadSession = new SquadSession
            {
                ConfigID = data.ConfigurationID ?? Guid.Empty.ToString(),
                TraceInterval = (int)data.GetTraceInterval().TotalMilliseconds,
                SquadDbID = squadDbID,
                SessionID = data.SessionID,
                RunningState = data.Status == CollectorStatus.Running ? CollectorRunningState.Running : CollectorRunningState.Paused
            };

            if (data.Status == CollectorStatus.AdminPaused)
                squadSession.RunningState = CollectorRunningState.AdminPaused;

            this.sessionDatabase.SquadStorage.ClearTemplate(squadSession);
        }

        #endregion Control-initiates-action methods

        #region Local-only methods --> Control initiates action on engine

        /// <summary>
        /// Loads the specified session from storage and returns a collectorID for it.
        /// </summary>
        /// <returns>
        /// ID of collector to control.
        /// </returns>
        /// <param name='sessionID'>
        /// Session ID to load from storage.
        /// </param>
        public string LoadSession(string sessionID)
        {
            var thisCollector = InsertRegistry(sessionID, autoStart: true);
            return thisCollector != null ? thisCollector.CollectorID : null;
        }

        /// <summary>
        /// Loads the specified session from storage into a collector.
        /// </summary>
        private ConditionAttribute InsertRegistry(string sessionID, bool autoStart = true)
        {
            if (!IsPersistenceInitialized())
                throw new Exception(ImageStream.ReduceMethod(76801));

            // If a collector with the specified session already exists, return it
            EmulatorLoader session;

            // Both local and Sentinel collectors are searched, so loading a session that is
            // already open returns its existing collector instead of creating a second one.
            foreach (var collectorInfo in Collectors.Concat(sentinelCollectors))
            {
                if (collectorInfo.Value.SessionID == sessionID)
                    return collectorInfo.Value;
            }

            session = this.sessionDatabase.UncheckGroup(sessionID, false);
            if (session != null)
            {
                if (session.CollectorMode == CollectorMode.Sentinel)
                {
                    // A session belonging to the Sentinel or Magneto this host is connected to is
                    // not loaded here, and null is returned. Callers must handle null.
                    var connectedToSameSentinel = session.SentinelID.Equals(this.bgj?.SearchSelection?.lz);
                    if (connectedToSameSentinel)
                        return null;
                }

                if (session.CollectorMode == CollectorMode.Magneto)
                {
                    var connectedToSameMagneto = session.MagnetoID.Equals(this.bgj?.OrderIcon?.keywordsList);
                    if (connectedToSameMagneto)
                        return null;
                }

                var thisCollector = ReduceForm(session.CollectorMode, session.SessionID, session.HubSessionID, session.MagnetoID, session.SentinelID, session.HubSentinelID);
                thisCollector.AggregateRequests = this.sessionDatabase.AggregateSampleRequests;
                thisCollector.ExtractDirectory(session);

                // Squad storage is updated only when autoStart is set. LoadSession always passes
                // true.
                if (autoStart)
                    OrderNetwork(thisCollector);

                // With stored request options the collector is restored from them. Otherwise
                // ExitServer handles the collector.
                var options = this.sessionDatabase.AggregateSampleRequests.LoadPackage(thisCollector.SortActivity.DbID);
                if (options != null)
                    thisCollector.DisposeComponent(options);
                else
                    ExitServer(thisCollector);

                if (session.CollectorMode != CollectorMode.Sentinel)
                {
                    if (this.allTargetsSummary != null)
                    {
                        this.allTargetsSummary.SaveBuilder(thisCollector, thisCollector.UnregisterDomain, 0);
                    }
                }
                return thisCollector;
            }

            return null;
        }

        /// <summary>
        /// This method is called by all collectors when their status has changed.
        /// </summary>
        /// <param name="statusArgs">Collector status event args.</param>
        /// <param name="thisCollector">Collector for which the status has changed.</param>
        public void ViewTextFile(ICollectorStatusEventArgs statusArgs, ConditionAttribute thisCollector)
        {
            // On Closed the collector is removed from its dictionary and its squad row is updated.
            // Any other status rewrites the squad row through OrderNetwork.
            if (statusArgs.NewStatus == CollectorStatus.Closed)
            {
                ConditionAttribute throwaway;
                if (thisCollector.bda != CollectorMode.Sentinel)
                {
                    // For non-Sentinel collectors the squad storage is touched only if this call
                    // actually removed the entry. A repeated Closed event therefore updates it
                    // once.
                    if (this.Collectors.TryRemove(statusArgs.CollectorID, out throwaway) && this.currentSquad != null)
                    {
                        this.sessionDatabase.SquadStorage.IncreaseActivity(thisCollector.SessionID, this.currentSquad.DbID);
                    }
                }
                else
                {
                    var result = this.sentinelCollectors.TryRemove(statusArgs.CollectorID, out throwaway);
                    this.sessionDatabase.SquadStorage.IncreaseActivity(thisCollector.SessionID, this.sentinelSquad.DbID);
                }
            }
            else
            {
                this.OrderNetwork(thisCollector);
            }

            // Status changes are forwarded to collectionStatusEvent only for non-Sentinel collectors.
            if (thisCollector.bda != CollectorMode.Sentinel)
            {
                this.collectionStatusEvent?.Invoke(statusArgs);
            }
        }
        #endregion

        #region Control Commands
        /// <summary>
        /// Asynchronously saves a trace session from the storage as a P++ file.
        /// </summary>
        /// <param name="collectorID">The ID of the collector holding the specified session</param>
        /// <param name="startTime">The starting time of the samples to save</param>
        /// <param name="endTime">the ending time of the samples to save</param>
        /// <param name="maxSampleCount">The maximum number of samples to save</param>
        /// <param name="license">The user's subscription license</param>
        /// <returns>The P++ file contents</returns>
        public async Task<byte[]> SavePP2(string collectorID, DateTime startTime, DateTime endTime,
            int maxSampleCount, ILicense license)
        {
            // First try memcache
            var thisCollector = SortPartition(collectorID);
            // The in-memory cache of the collector is tried first. The database is read only when
            // the cache returns null and the session database can read it.
            var cacheResult = thisCollector?.ExitView(startTime, endTime);

            if (cacheResult == null)
            {
                if (sessionDatabase is SessionExportReader dbInvoker)
                {
                    // Not in memcache, get from database. This could consume a lot of memory if we're not limited by the user's subscription.
                    var searchOptions = new SearchOptions{Start = startTime, End = endTime, MaximumResults = maxSampleCount};
                    // The database read runs on the thread pool so it doesn't block the caller.
                    // maxSampleCount caps the number of rows returned.
                    if (thisCollector != null)
                    {
                        cacheResult = await Task.Run(() =>
                            dbInvoker.UnregisterFactory(thisCollector.SessionID, searchOptions, license), CancellationToken.None);
                    }
                }
            }
            // Returns null when the collector is unknown and no data was found.
            return cacheResult?.HideChild(license, collectorID);
        }

        /// <summary>
        /// Asynchronously loads a trace session into the storage from a P++ file.
        /// </summary>
        /// <param name="fileBytes">The bytes of the P++ file to import</param>
        /// <param name="loaderID">The ID of the progress info from which to track the progress of the operation</param>
        /// <param name="numOfSamples">The number of samples contained in the specified P++ file</param>
        /// <param name="importToDB">Whether to import the file to the database in addition
        /// to loading it into memory</param>
        /// <param name="newSessionID">The session ID to use if the P++ being loaded is missing one; set
        /// to null if the P++ file has an embedded session ID</param>
        /// <param name="targetDescription">The description of the trace target</param>
        /// <returns>The loaded session's ID</returns>
        public async Task<string> LoadPP2(byte[] fileBytes, string loaderID, int numOfSamples, bool importToDB, string newSessionID, string targetDescription)
        {
            var thisCollector = await Task.Run(() =>
            {
                try
                {
                    IPAddress targetIP;
                    string targetHostname;
                    // OrderVector decodes the file and returns the session ID to use: the embedded
                    // one, or newSessionID.
                    var sessionID = sentinelSquad.OrderVector(fileBytes, loaderID, importToDB, numOfSamples, newSessionID, out targetIP, out targetHostname);
                    // autoStart is false. The trace is started later by OnStart once the progress
                    // info reports its first operation.
                    var collector = this.TestTextFile(targetDescription:targetDescription, targetIP:targetIP, targetHostname:targetHostname, configID:null, traceInterval:TimeSpan.Zero, sessionID:sessionID, hubSessionID:0L, collectorMode:CollectorMode.Local, magnetoID:null, sentinelID:null, hubSentinelID:0L, autoStart:false);
                    this.sentinelSquad.SaveBuilder(collector, false);
                    this.sessionDatabase.UncheckLine(collector);

                    // The trace isn't started automatically at creation, so the UI can populate the collector's data before the trace is started.
                    // However, we need a way to time the start of the trace so that the collector has 1 pending sample before it starts. The way we
                    // do this is by checking to see if the ProgressInfo's OperationsCompleted is > 0. If so, we start the trace.
                    var progressInfo = OrderClient(loaderID);

                    if (progressInfo != null)
                    {
                        void OnStart()
                        {
                            // Starts the collector only when progressInfo.Number equals 1. It then
                            // unsubscribes and disposes the cancel registration, so the start
                            // happens at most once.
                            if (progressInfo.Number == 1)
                            {
                                collector.LoadPackage(200L);
                                progressInfo.LoadPackage();
                                var unused = collector.Start();
                                progressInfo.CurrentOperationsCompleted -= OnStart;
                                progressInfo.CancelTokenRegistration.Dispose();
                            }
                        }

                        progressInfo.CurrentOperationsCompleted += OnStart;
                    }

                    collector.TotalSamples = numOfSamples;

                    return sessionID;
                }
                catch (Exception e)
                {
                    bhb?.Invoke(e);
                }

                return null;
            }, CancellationToken.None);

            return thisCollector;
        }

        public void SaveCsv(string collectorID, Stream csvDataStream, bool wideFormat = false, string dateFormat = "u", AddinFactory focusRange = null)
        {
            var thisCollector = this.SortPartition(collectorID);
            // thisCollector is not null-checked. An unknown collectorID throws
            // NullReferenceException here.
            thisCollector.QuoteProject(csvDataStream, wideFormat, dateFormat, focusRange);
        }

        /// <summary>
        /// Creates a progress info object for use in operations whose progress is intended to be monitored
        /// by the client (e.g. saving a PP2 file on the server and then downloading it).
        /// </summary>
        public Seldevel.Model.IProgressInfo CreateProgressInfo()
        {
            var progressInfo = new ProgressInfo(Transport);

            // loaderProgress.Add throws if the LoaderID is already present.
            loaderProgress.Add(progressInfo.LoaderID, progressInfo);

            // The entry is dropped once progress completes or is cancelled, so OrderClient then
            // returns null for that key.
            progressInfo.CurrentOperationsCompleted += delegate
            {
                if (progressInfo.IsCompleted)
                {
                    loaderProgress.Remove(progressInfo.LoaderID);
                }
            };

            progressInfo.CancelTokenRegistration = progressInfo.CancelTokenSource.Token.Register(delegate
            {
                loaderProgress.Remove(progressInfo.LoaderID);
            });

            return progressInfo;
        }

        /// <summary>
        /// Gets the progress info object for the specified key, or null if none exists.
        /// </summary>
        public ProgressInfo OrderClient(string key)
        {
            ProgressInfo progressInfo;
            loaderProgress.TryGetValue(key, out progressInfo);

            return progressInfo;
        }
    #endregion

        #region Local-only methods
        private bool HideResource(uint recordNumber, bool recordDeleted)
        {
            return true;
        }

        /// <summary>
        /// Finds the collector by session.
        /// </summary>
        /// <returns>
        /// The collector by session.
        /// </returns>
        /// <param name='sessionID'>
        /// Session ID.
        /// </param>
        public ConditionAttribute RebuildVector(string sessionID)
        {
            foreach (var current in Collectors)
            {
                // Only local collectors are searched. Sentinel collectors in sentinelCollectors are not
                // found by session ID.
                if (current.Value.CopyPlugin() == sessionID)
                {
                    return current.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up a collector by id.
        /// </summary>
        public ConditionAttribute SortPartition(string collectorID)
        {
            ConditionAttribute thisCollector;
            var success = Collectors.TryGetValue(collectorID, out thisCollector);

            // Local collectors take precedence. sentinelCollectors is searched only when the ID is not in
            // Collectors. A null collectorID throws from TryGetValue.
            if (thisCollector == null)
            { 
                success = sentinelCollectors.TryGetValue(collectorID, out thisCollector);
            }

            return thisCollector;
        }

        /// <summary>
        /// Determines whether a collector exists for the specified collectorID.
        /// </summary>
        /// <returns>True if a collector exists for that ID, or false if not.</returns>
        public bool ContainsCollectorKey(string collectorID)
        {
            return Collectors.ContainsKey(collectorID);
        }

        /// <summary>
        /// Closes the collector with the specified ID.
        /// </summary>
        protected void UnregisterNode(string collectorID, bool throwException = false)
        {
            if (Collectors.ContainsKey(collectorID))
            {
                // A missing ID is silent unless throwException is set. The task returned by Close
                // is discarded and not awaited.
                _ = Collectors[collectorID].Close(false);
            }
            else if (sentinelCollectors.ContainsKey(collectorID))
            {
                _ = sentinelCollectors[collectorID].Close(false);
            }
            else if (throwException)
            {
                throw new Exception(ImageStream.ReduceMethod(76926));
            }
        }

        /// <summary>
        /// Returns the count of samples by session ID.
        /// </summary>
        public long GetSampleCountForSession(string sessionID)
        {
            return sessionDatabase.ClearOutline(sessionID);
        }

        /// <summary>
        /// Gets the stored sessions.
        /// </summary>
        /// <returns>The stored sessions.</returns>
        public ISessionSnapshot[] GetAllStoredSessions()
        {
            return BuildLine();
        }

        /// <summary>
        /// Asynchronously gets all sessions stored in IxdaRex's datastore
        /// </summary>
        /// <returns>The sessions.</returns>
        public Task<ISessionSnapshot[]> GetAllStoredSessionsAsync()
        {
            return Task.FromResult(GetAllStoredSessions());
        }

        /// <summary>
        /// Gets all stored sessions.
        /// </summary>
        /// <returns>The stored sessions.</returns>
        private ISessionSnapshot[] BuildLine()
        {
            if (!IsPersistenceInitialized())
                throw new Exception(ImageStream.ReduceMethod(76973));

            var sessions = sessionDatabase.LoadPackage();
            // ToDictionary throws on duplicate session IDs, for example if a local and a Sentinel
            // collector share one.
            var collectors = Collectors.Values.Concat(sentinelCollectors.Values).ToDictionary(s => s.SessionID, s=>s);

            foreach (var session in sessions)
            {
                var sessionState = SessionState.Unknown;

                if (collectors.ContainsKey(session.SessionID))
                {
                    var collector = collectors[session.SessionID];
                    if (collector.Status == CollectorStatus.Running)
                    {
                        sessionState = SessionState.Active;
                    }
                    else if (collector.Status == CollectorStatus.Paused)
                    {
                        sessionState = SessionState.Pause;
                    }
                }

                // Sessions without a running or paused collector are reported as Open if ad-hoc,
                // otherwise Closed.
                if (sessionState == SessionState.Unknown)
                {
                    sessionState = session.PersistenceMode == SessionPersistenceMode.AdHoc
                        ? SessionState.Open
                        : SessionState.Closed;
                }

                session.State = sessionState;
            }

            return sessions;
        }

        /// <summary>
        /// Determines whether there are stored sessions.
        /// </summary>
        /// <returns><c>true</c> if there are stored sessions; otherwise, <c>false</c>.</returns>
        public bool HasStoredSessions()
        {
            return sessionDatabase.UnregisterView();
        }

        /// <summary>
        /// Updates the number of times a load cycle has executed for each collector and deletes ad-hoc sessions
        /// with a number of load cycles >= deleteThreshold.
        /// </summary>
        /// <param name="deleteThreshold">The number of load cycles after which ad-hoc sessions are deleted</param>
        public void IncrementAdHocLoadCycles(int deleteThreshold)
        {
            if (!IsPersistenceInitialized())
                throw new Exception(ImageStream.ReduceMethod(76973));

            sessionDatabase.TestDirectory(deleteThreshold);
        }

        public void CleanAssistant()
        {
            traceMgr.CleanFile();
        }
        #endregion Local-only method

        /// <summary>
        /// Gets an array of references to all collector instances.
        /// </summary>
        /// <returns>An array of references to all collector instances.</returns>
        public ICollector[] ProcessIcon()
        {
            var result = new List<ICollector>();
            foreach (var collector in Collectors)
            {
                var thisCollector = collector.Value;

                // Collectors whose status is still the default enum value are left out of the
                // result.
                if (thisCollector.Status != default(CollectorStatus))
                {
                    result.Add(thisCollector);
                }
            }

            return result.ToArray();
        }

        public void PauseAllRunningCollectors()
        {
            // The values are copied to a list first so that pausing, which may change the
            // dictionary, does not disturb the enumeration.
            foreach (var collector in Collectors.Values.ToList())
            {
                if (collector is { Status: CollectorStatus.Running })
                {
                    _ = collector.Pause();
                }
            }
        }

        public string[] GetRunningCollectorsIDs()
        {
            return (from KeyValuePair<string, ConditionAttribute> keyValuePair in Collectors
                where keyValuePair.Value.Status != CollectorStatus.Closed && keyValuePair.Value.Status != CollectorStatus.Closing
                select keyValuePair.Value.UnregisterView()).ToArray();
        }

        /// <summary>
        /// Asynchronously deletes the specified session.
        /// </summary>
        /// <param name="sessionID">The ID of the session to delete</param>
        /// <returns>Task containing error string, or null if no error.</returns>
        public async Task<string> DeleteSessionAsync(string sessionID)
        {
            var error = await Task.Factory.StartNew(() => DeleteSession(sessionID));

            return error;
        }

        /// <summary>
        /// Deletes the specified session.
        /// </summary>
        /// <returns>
        /// A string describing any error that occurred, or null if no error occurred.
        /// </returns>
        public string DeleteSession(string sessionID)
        {
            if (!IsPersistenceInitialized())
                throw new Exception(ImageStream.ReduceMethod(77084));

            // First check if session belongs to a running collector and kill it if found
            var existingCollector = Collectors.Values.FirstOrDefault(p => p.SessionID == sessionID);

            if (existingCollector != null)
            {
                UnregisterNode(existingCollector.CollectorID);
            }

            return this.sessionDatabase.LoadBitmap(sessionID);
        }
        #region Settings

        /// <summary>
        /// Gets a meta-UI object that describes how to persist, restore, and configure an arbitrary named setting.
        /// </summary>
        /// <param name="metaUIType">The name of the setting</param>
        public IMetaStuff GetSettingMetaUI(string metaUIType)
        {
            return this.SettingStorage?.GetServerMetaStuff(metaUIType);
        }

        /// <summary>
        /// Saves the metaUI settings.
        /// </summary>
        /// <param name="settings">Settings.</param>
        public void SaveMetaSettings(MetaUI.MetaSettings settings)
        {
            // A fresh ServerSettings is filled only from the given meta settings, so whatever Save
            // leaves unset is saved with default values.
            var serverSettings = new Seldevel.Settings.ServerSettings();
            settings.Save(serverSettings);
            SettingStorage.SaveServerSettings(serverSettings);

            InsertBookmark();
        }

        private void InsertBookmark()
        {
            var defaultConfig = SettingStorage.GetServerConfiguration(null);
            DefaultConfigurationID = defaultConfig.ID;
            DefaultTraceInterval = defaultConfig.Engine.TraceInterval;

            // Each collector's configuration ID is re-applied so that it picks up the edited
            // settings.
            foreach (var collector in Collectors)
            {
                collector.Value.SetConfiguration(collector.Value.ConfigurationID);
            }

            if (settingsChangedEvent != null)
            {
                SettingsChangedEventArgs settingsChangedEventArgs = new();
                settingsChangedEvent(settingsChangedEventArgs);
            }

            // bgj is notified after the local defaults and collectors are refreshed.
            // UseMagHubConfigUrl makes the same call.
            bgj.DeleteDevice(true);
        }

        #endregion

        /// <summary>
        /// Gets the configurations.
        /// </summary>
        /// <returns>The configurations</returns>
        public IBaseConfiguration[] GetConfigurations()
        {
            return this.SettingStorage.GetServerConfigurations();
        }
    }
}
