/*
 * Keeps caches of session and summary view objects for a web interface, building each one on first
 * request and reusing it afterwards. The constructor subscribes to two server events and loads
 * both column definition sets, scaling each column's UpdateMemory. ClearTemplate and
 * UnregisterView look up or build entries in keywordsList and pu, locking each dictionary while
 * they use it. OnSettingsChanged rebuilds display settings on every cached entry, and
 * OnSummaryListUpdated drops summaries the server no longer lists. Errors raised by the created
 * objects are passed to the shared ErrorReporter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Settings;
using Seldevel.WebInterface.Models;

namespace IxdaRex
{
    /// <summary>
    /// Construction needs a live connection, because it subscribes to server events and reads
    /// column definitions straight away.
    /// </summary>
    internal class DirectoryType
    {
        /// <summary>
        /// Starts the web form of a summary ID (RegistryInfo writes it); any other ID names a session.
        /// </summary>
        internal const string SummaryIDPrefix = "session";

        /// <summary>
        /// Cache of sessions keyed by the session ID that ClearTemplate resolves; code locks the
        /// dictionary itself before reading or writing it.
        /// </summary>
        public Dictionary<string, MenuItemToken> keywordsList = new Dictionary<string, MenuItemToken>();
        /// <summary>
        /// Cache of summaries keyed by the ID left after UnregisterView strips the prefix and
        /// passes the rest through ServerScope.ReduceMethod; guarded by locking the dictionary.
        /// </summary>
        public Dictionary<string, DialogToken> pu = new Dictionary<string, DialogToken>();
        private ActivityStack targetColDefs;
        private ActivityStack summaryColDefs;
        private ServerConnection connection;
        /// <summary>
        /// Null until GetDisplaySettings fills it on first use or OnSettingsChanged replaces it.
        /// </summary>
        private IBaseConfiguration[] configurations;
        private SettingStorage settingStorage;

        private readonly ErrorReporter errorLog;

        public DirectoryType(ServerConnection connection, SettingStorage settingStorage, ErrorReporter errorLog)
        {
            this.errorLog = errorLog;
            Connection = connection;
            SettingStorage = settingStorage;
            // Initialize runs last because it reads Connection, which must already be assigned.
            Initialize();
        }

        public ActivityStack TargetColDefs
        {
            get => targetColDefs;
            private set => targetColDefs = value;
        }

        public ActivityStack SummaryColDefs
        {
            get => summaryColDefs;
            private set => summaryColDefs = value;
        }

        public IPingServer ReduceMethod => Connection.PingServer;

        public ServerConnection Connection
        {
            get => connection;
            private set => connection = value;
        }

        public IBaseConfiguration[] Configurations
        {
            get => configurations;
            private set => configurations = value;
        }

        public SettingStorage SettingStorage
        {
            get => settingStorage;
            private set => settingStorage = value;
        }

        private void LogError(Exception exception)
        {
            errorLog.Report(exception);
        }

        private void Initialize()
        {
            // Settings Changed Events
            Connection.PingServer.SettingsChangedEvent += new OutlineDictionary(OnSettingsChanged);
            Connection.PingServer.SummaryListUpdated += new PageManager(OnSummaryListUpdated);

            // Get Column Defs
            TargetColDefs = Store.ReduceMethod(Connection.TargetColumnDefs.UncheckGroup());
            foreach (var column in TargetColDefs)
            {
                // Each column's UpdateMemory is multiplied by 1.4 and cast back to float, so 100
                // becomes 140; the constructor is the only caller of Initialize, so the scaling
                // happens once per instance.
                column.UpdateMemory = (float)(column.UpdateMemory * 1.4);
            }

            // Summary columns get the same 1.4 scaling as target columns.
            SummaryColDefs = Store.ReduceMethod(Connection.SummaryColumnDefs.UncheckGroup());
            foreach (var column in SummaryColDefs)
            {
                column.UpdateMemory = (float)(column.UpdateMemory * 1.4);
            }
        }

        private void OnSettingsChanged(ISettingsChangedEventArgs e)
        {
            // Update Groups/Date Time Settings
            lock (ReduceMethod)
            {
                // Configurations is replaced first so that GetDisplaySettings, called in both
                // loops below, reads the new list rather than the old one; locks are taken in the
                // order ReduceMethod, pu, keywordsList.
                Configurations = ReduceMethod.GetConfigurations();
                lock (pu)
                    foreach (var summary in pu.Select(pair => pair.Value))
                    {
                        // Each entry's display settings are rebuilt from the configuration ID its
                        // ReduceMethod returns; an ID with no matching configuration falls back to
                        // defaults.
                        summary.sv = GetDisplaySettings(summary.ReduceMethod());
                    }

                lock (this.keywordsList)
                    foreach (var session in this.keywordsList.Select(pair => pair.Value))
                    {
                        session.sv = GetDisplaySettings(session.ReduceMethod());
                    }
            }
        }

        private void OnSummaryListUpdated()
        {
            // Remove deleted targets and hosts from HomeModel
            var newTargets = ReduceMethod.GetAllSummaryDetails();
            // IDs are collected first and removed in a second pass, because removing from a
            // Dictionary while enumerating its Values throws InvalidOperationException.
            var deletedTargetIds = new List<string>();
            lock (pu)
            {
                foreach (var deletedTarget in pu.Values)
                {
                    // A cached summary stays only if some entry in the fresh list matches its
                    // UniqueID through AspectTable.ReduceMethod; cached A and B with a fresh list
                    // of only A leaves only A.
                    if (newTargets.FirstOrDefault(d => AspectTable.ReduceMethod(d.UniqueID, deletedTarget.UniqueID)) == null)
                    {
                        deletedTargetIds.Add(deletedTarget.UniqueID);
                    }
                }

                // This removal is under the same lock on pu that UnregisterView takes while reading and
                // adding.
                foreach (string deletedTargetId in deletedTargetIds)
                {
                    pu.Remove(deletedTargetId);
                }
            }
        }

        /// <summary>
        /// Returns the cached session for the resolved ID or builds a new one; only sessions whose
        /// collector was found are stored, so the others are rebuilt on every call.
        /// </summary>
        public MenuItemToken ClearTemplate(string sessionId)
        {
            // This is the sessionID
            string[] sessionIDSplit = sessionId.Split(new[] { ImageStream.ReduceMethod(6738) },
                StringSplitOptions.RemoveEmptyEntries);
            // When splitting yields more than one non-empty part, only the first part is kept as
            // the session ID.
            if (MenuConverter.ReduceMethod(sessionIDSplit) > 1)
            {
                // This is not the raw SessionId, but a SessionId created by the ixdarex zero conf service.
                sessionId = sessionIDSplit[0];
            }

            // A null or empty sessionId leaves the ConditionStream.keywordsList value as the
            // lookup key.
            string prevSessionId = ConditionStream.keywordsList;
            if (!string.IsNullOrEmpty(sessionId))
            {
                prevSessionId = sessionId;
            }

            MenuItemToken sess = null;
            bool cached;
            lock (this.keywordsList)
            {
                // Only the lookup is inside the lock; building the session happens outside it, so
                // the server calls below do not hold up other lookups.
                cached = prevSessionId != null && this.keywordsList.TryGetValue(prevSessionId, out sess);
            }
            if (!cached)
            {
                // Create session
                string collectorId = ReduceMethod.GetCollectorIDBySessionID(prevSessionId);
                ICollector collector = ReduceMethod.GetCollectorByID(collectorId);
                // Without a collector, display settings are looked up with the
                // ConditionStream.keywordsList value as the configuration ID.
                sess = new MenuItemToken(ReduceMethod, Connection.LicenseService, GetDisplaySettings(collector != null ? collector.GetConfigurationID() : ConditionStream.keywordsList),
                    GeneralSettings.GetDefaults(),
                    TargetColDefs.UpdateMemory(),
                    new PaneToken((action, period) => action()));

                sess.IncreaseActivity += OnSessionError;

                if (collector != null)
                {
                    sess.CloneEmulator(collector, true);
                    // Focus and graph periods all start at five minutes, MostRecentTrace is the
                    // end of the collector's data range, and live scrolling is on.
                    var fiveMinutes = TimeSpan.FromMinutes(5);
                    sess.sy.DefaultFocusPeriod = fiveMinutes;
                    sess.sy.TimeGraphPeriod = fiveMinutes;
                    sess.sy.FocusPeriod = fiveMinutes;
                    sess.sv.FocusPeriod = fiveMinutes;
                    sess.sy.MostRecentTrace = collector.GetDataTemporals().End;
                    sess.sy.InteractionMode = PathContext.AssemblyList.keywordsList;
                    sess.sy.IsLiveScrolling = true;

                    // Persist sessions from disappearing when they cache.
                    lock (this.keywordsList)
                    {
                        // A caller that raced past the lookup for the same id reuses the session
                        // stored first.
                        if (this.keywordsList.TryGetValue(prevSessionId, out MenuItemToken stored))
                        {
                            sess = stored;
                        }
                        else
                        {
                            this.keywordsList.Add(prevSessionId, sess);
                        }
                    }
                }
            }

            if (sess == null)
            {
                throw new Exception(
                    PackageConverter.ReduceMethod(ImageStream.ReduceMethod(6745), sessionId));
            }

            return sess;
        }

        public IHost IncreaseActivity(MenuItemToken session, string hostId)
        {
            // Parse the hostId
            IHost theHost;
            // One non-empty part after splitting selects the session's TargetHost; otherwise the
            // second part is parsed as an integer, so parts "a" and "3" give host 3, and a
            // non-numeric second part makes int.Parse throw FormatException.
            string[] hostIdSplit = hostId.Split(new[] { ImageStream.ReduceMethod(6738) },
                StringSplitOptions.RemoveEmptyEntries);
            if (MenuConverter.ReduceMethod(hostIdSplit) == 1)
            {
                // Get "All Hosts" host
                theHost = session.TargetHost;
            }
            else
            {
                int hostID =
                    int.Parse(hostIdSplit[1]);
                theHost = session.FreeTreeNode(hostID);
            }

            // A null from either TargetHost or FreeTreeNode ends in an exception built from the
            // original hostId.
            if (theHost == null)
            {
                throw new Exception(string.Format(ImageStream.ReduceMethod(6786), hostId));
            }

            return theHost;
        }

        public DialogToken UnregisterView(string summaryId)
        {
            // Get the Summary
            string id = summaryId.Substring(SummaryIDPrefix.Length);
            if (!string.IsNullOrEmpty(id))
            {
                id = ServerScope.ReduceMethod(id);
            }

            lock (pu)
            {
                // Building happens inside the lock, so concurrent callers asking for one ID share
                // a single summary instance.
                if (!pu.TryGetValue(id, out DialogToken sum))
                {
                    ISummary allTargets = ReduceMethod.GetAllTargetsSummary();
                    // The all-targets summary is tried first, then any other summary by unique ID;
                    // each kind gets its own error handler, and both log the same way.
                    if (AspectTable.ReduceMethod(allTargets.UniqueID, id))
                    {
                        sum = new DialogToken(ReduceMethod, allTargets, GetDisplaySettings(allTargets.ConfigurationID),
                            SettingStorage.GetClientSettings().General, SummaryColDefs.UpdateMemory(), Connection.License.EffectiveMode,
                            true);
                        sum.IncreaseActivity += OnAllTargetsSummaryError;
                    }
                    else
                    {
                        // Try to get from other all targets
                        ISummary foundTarget = ReduceMethod.FindSummaryByUniqueID(id);
                        if (foundTarget != null)
                        {
                            sum = new DialogToken(ReduceMethod, foundTarget, GetDisplaySettings(foundTarget.ConfigurationID),
                                SettingStorage.GetClientSettings().General, SummaryColDefs.UpdateMemory(),
                                Connection.License.EffectiveMode, true);
                            sum.IncreaseActivity += OnTargetSummaryError;
                        }
                    }

                    if (sum == null)
                    {
                        // Neither source matched, so no entry is cached and the caller gets
                        // TargetNotFoundException built from the full summaryId.
                        throw new TargetNotFoundException(
                            ConnectionConverter.ReduceMethod(ImageStream.ReduceMethod(6833), summaryId, ImageStream.ReduceMethod(6852)));
                    }

                    // The entry is stored and then configured while the lock on pu is still held,
                    // so other code that locks pu never sees it half set up.
                    this.pu[id] = sum;
                    sum.sy.IsLiveScrolling = true;
                    sum.sy.InteractionMode = PathContext.AssemblyList.keywordsList;
                    sum.sy.DefaultFocusPeriod = TimeSpan.FromMinutes(5);
                    sum.sy.TimeGraphPeriod = TimeSpan.FromMinutes(5);
                    sum.sy.FocusPeriod = TimeSpan.FromMinutes(5);
                }

                return sum;
            }
        }

        private DisplaySettings GetDisplaySettings(string configurationId)
        {
            // Starts from defaults and replaces them only when a configuration's ID matches; a
            // null Configurations is fetched once and kept for later calls until OnSettingsChanged
            // replaces it.
            DisplaySettings displaySettings = DisplaySettings.GetDefaults();

            var allConfigurations = Configurations ?? (Configurations = ReduceMethod.GetConfigurations());
            int configIndex = Array.FindIndex(allConfigurations,
                config => AspectTable.ReduceMethod(config.ID, configurationId));
            if (configIndex >= 0)
                displaySettings = new DisplaySettings(OptionsList.ReduceMethod(allConfigurations[configIndex]));
            return displaySettings;
        }

        /// <summary>
        /// The three error handlers differ only in which source they are attached to; each forwards
        /// the exception to errorLog.
        /// </summary>
        private void OnSessionError(Exception exception)
        {
            LogError(exception);
        }

        private void OnAllTargetsSummaryError(Exception exception)
        {
            LogError(exception);
        }

        private void OnTargetSummaryError(Exception exception)
        {
            LogError(exception);
        }
    }
}
