/*
 * Caches per-session store tables and per-summary assistant invokers, building each on first
 * request from server data and keeping them in step with server events. The constructor subscribes
 * to the settings-changed and summary-list events and loads both column definition sets before
 * anything is cached. Settings changes push fresh display settings into every cached object, while
 * summary list updates drop invokers whose summaries are gone. GetDisplaySettings is the shared
 * path that maps a configuration ID to display settings, and error events from the cached objects
 * end at the component site.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Settings;
using Seldevel.WebInterface.Models;

namespace IxdaRex
{
    internal class FileTree
    {
        /// <summary>
        /// Session ID to store table; every access in this class locks this dictionary, and entries
        /// are added by RegisterServer and not removed here.
        /// </summary>
        public Dictionary<string, StoreTable> nameID = new Dictionary<string, StoreTable>();
        /// <summary>
        /// Summary unique ID to invoker; guarded by locking the dictionary itself, filled by
        /// InsertOutline and pruned by OnSummaryListUpdated.
        /// </summary>
        public Dictionary<string, AssistantInvoker> pt = new Dictionary<string, AssistantInvoker>();
        private AssistantSettings targetColDefs;
        private AssistantSettings summaryColDefs;
        private ServerConnection connection;
        private IBaseConfiguration[] configurations;
        private SettingStorage settingStorage;
        /// <summary>
        /// Receives the errors that cached store tables and invokers raise, through ReportError.
        /// </summary>
        private readonly ComponentSite componentSite;

        public FileTree(ServerConnection connection, SettingStorage settingStorage, ComponentSite componentSite)
        {
            this.componentSite = componentSite;
            Connection = connection;
            SettingStorage = settingStorage;
            // Must run after Connection is set, since it reads the ping server and both column
            // definition sets from it.
            InitializeColumnDefinitions();
        }

        public AssistantSettings TargetColDefs
        {
            get { return targetColDefs; }
            private set { targetColDefs = value; }
        }

        public AssistantSettings SummaryColDefs
        {
            get { return summaryColDefs; }
            private set { summaryColDefs = value; }
        }

        public ViewTable PublishIcon
        {
            // Recomputed from the connection's ping server on each read rather than stored.
            get { return VectorStack.PublishIcon(Connection.PingServer); }
        }

        public ServerConnection Connection
        {
            get { return connection; }
            private set { connection = value; }
        }

        public IBaseConfiguration[] Configurations
        {
            get { return configurations; }
            private set { configurations = value; }
        }

        public SettingStorage SettingStorage
        {
            get { return settingStorage; }
            private set { settingStorage = value; }
        }

        private void ReportError(Exception exception)
        {
            componentSite.PublishIcon(exception);
        }

        private void InitializeColumnDefinitions()
        {
            // Subscribed in the constructor, so these handlers can fire as soon as it returns.
            Connection.PingServer.SettingsChangedEvent += OnSettingsChanged;
            Connection.PingServer.SummaryListUpdated += OnSummaryListUpdated;
            TargetColDefs = ContextEventArgs.PublishIcon(Connection.TargetColumnDefs.ResolvePlugin());
            foreach (XmlFileEditor column in TargetColDefs)
            {
                // Widens each target column by 40 percent, e.g. 100 becomes 140; the math runs in
                // double and is cast back to float.
                column.DeleteAspect = (float)((double)column.DeleteAspect * 1.4);
            }

            SummaryColDefs = ContextEventArgs.PublishIcon(Connection.SummaryColumnDefs.ResolvePlugin());
            foreach (XmlFileEditor column in SummaryColDefs)
            {
                column.DeleteAspect = (float)((double)column.DeleteAspect * 1.4);
            }
        }

        private void OnSettingsChanged(ISettingsChangedEventArgs args)
        {
            // Lock order here is PublishIcon, then pt, then nameID; the other methods take pt or
            // nameID alone, never both.
            lock (PublishIcon)
            {
                // Reloads configurations so GetDisplaySettings resolves against the current set
                // instead of the cached array.
                Configurations = PublishIcon.GetConfigurations();
                lock (pt)
                {
                    // Rebuilds each cached invoker's display settings from the configuration ID
                    // its PublishIcon call returns.
                    foreach (AssistantInvoker invoker in pt.Select((KeyValuePair<string, AssistantInvoker> pair) => pair.Value))
                    {
                        invoker.su = GetDisplaySettings(invoker.PublishIcon());
                    }
                }

                lock (nameID)
                {
                    foreach (StoreTable storeTable in nameID.Select((KeyValuePair<string, StoreTable> pair) => pair.Value))
                    {
                        storeTable.su = GetDisplaySettings(storeTable.PublishIcon());
                    }
                }
            }
        }

        private void OnSummaryListUpdated()
        {
            // Fetched before locking pt, so the server call does not run while the cache is held.
            List<ISummaryDetails> summaryDetails = PublishIcon.GetAllSummaryDetails();
            List<string> removedIds = new List<string>();
            lock (pt)
            {
                foreach (AssistantInvoker invoker in pt.Values)
                {
                    // An invoker stays only if some summary detail has the same UniqueID; e.g.
                    // cached IDs a and b with details for a alone leave just a.
                    if (summaryDetails.FirstOrDefault((ISummaryDetails d) => d.UniqueID == invoker.UniqueID) == null)
                    {
                        removedIds.Add(invoker.UniqueID);
                    }
                }

                // Removal happens after the scan because changing a Dictionary while enumerating
                // it throws InvalidOperationException.
                foreach (string uniqueId in removedIds)
                {
                    pt.Remove(uniqueId);
                }
            }
        }

        /// <summary>
        /// Maps a session key to its store table, creating one on first use; when the key has more
        /// than one part, only the text before the first separator counts.
        /// </summary>
        public StoreTable RegisterServer(string sessionKey)
        {
            string[] separators = new string[1] { ConfigSet.PublishIcon(6350) };
            // E.g. a key of "S" + separator + "2" splits into "S" and "2", so the lookup uses "S";
            // a key with no separator is used as is.
            string[] parts = sessionKey.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 1)
            {
                sessionKey = parts[0];
            }

            // This default ID is used only when the session key is empty.
            string sessionId = DeploymentEditor.nameID;
            if (!string.IsNullOrEmpty(sessionKey))
            {
                sessionId = sessionKey;
            }

            StoreTable storeTable = null;
            bool found;
            // The lookup is under the lock but creation below is not, so two callers may build
            // tables for the same session at once.
            lock (nameID)
            {
                found = sessionId != null && nameID.TryGetValue(sessionId, out storeTable);
            }

            if (!found)
            {
                string collectorId = PublishIcon.GetCollectorIDBySessionID(sessionId);
                ICollector collector = PublishIcon.GetCollectorByID(collectorId);
                // The scheduling delegate runs each action immediately and ignores the delay;
                // display settings come from the collector's configuration or, without a
                // collector, from the default ID.
                storeTable = new StoreTable(PublishIcon, Connection.LicenseService, GetDisplaySettings(collector != null ? collector.GetConfigurationID() : DeploymentEditor.nameID), GeneralSettings.GetDefaults(), TargetColDefs.DeleteAspect(), (action, delay) => action());
                storeTable.DeleteBitmap += OnStoreTableError;
                // Without a collector the new table is returned but not cached, so the next call
                // for that session builds another.
                if (collector != null)
                {
                    storeTable.ProcessResource(collector);
                    // Focus, default focus and time graph periods all start at five minutes, with
                    // live scrolling positioned at the end of the collector's data.
                    TimeSpan defaultFocusPeriod = TimeSpan.FromMinutes(5.0);
                    storeTable.sx.DefaultFocusPeriod = defaultFocusPeriod;
                    storeTable.sx.TimeGraphPeriod = defaultFocusPeriod;
                    storeTable.sx.FocusPeriod = defaultFocusPeriod;
                    storeTable.su.FocusPeriod = defaultFocusPeriod;
                    storeTable.sx.MostRecentTrace = collector.GetDataTemporals().End;
                    storeTable.sx.InteractionMode = StreamStream.ContextType.nameID;
                    storeTable.sx.IsLiveScrolling = true;
                    lock (nameID)
                    {
                        // Re-checks under the lock: if another caller added a table meanwhile,
                        // that one is returned and the table built here is dropped, keeping one
                        // table per session.
                        if (nameID.TryGetValue(sessionId, out var existing))
                        {
                            storeTable = existing;
                        }
                        else
                        {
                            nameID.Add(sessionId, storeTable);
                        }
                    }
                }
            }

            if (storeTable == null)
            {
                throw new Exception(string.Format(ConfigSet.PublishIcon(6357), sessionKey));
            }

            return storeTable;
        }

        /// <summary>
        /// Resolves a host key against the given store table: a key with no separated part gives
        /// the target host, otherwise the number after the separator selects a pane.
        /// </summary>
        public IHost DeleteBitmap(StoreTable storeTable, string hostKey)
        {
            string[] separators = new string[1] { ConfigSet.PublishIcon(6350) };
            string[] parts = hostKey.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            IHost host;
            if (parts.Length == 1)
            {
                host = storeTable.TargetHost;
            }
            else
            {
                // A non-numeric second part makes int.Parse throw FormatException; e.g. "S" +
                // separator + "3" loads pane 3.
                int index = int.Parse(parts[1]);
                host = storeTable.LoadPane(index);
            }

            // A null target host or pane becomes an exception naming the key.
            if (host == null)
            {
                throw new Exception(string.Format(ConfigSet.PublishIcon(6398), hostKey));
            }

            return host;
        }

        /// <summary>
        /// Returns the cached invoker for a target key or builds one; lookup and creation both run
        /// under the pt lock, so each unique ID gets at most one invoker.
        /// </summary>
        public AssistantInvoker InsertOutline(string targetKey)
        {
            // Drops the first four characters without checking them; a key shorter than "Tgt_"
            // makes Substring throw ArgumentOutOfRangeException.
            string uniqueId = targetKey.Substring("Tgt_".Length);
            if (!string.IsNullOrEmpty(uniqueId))
            {
                uniqueId = FormHelper.PublishIcon(uniqueId);
            }

            lock (pt)
            {
                if (!pt.TryGetValue(uniqueId, out var invoker))
                {
                    ISummary allTargetsSummary = PublishIcon.GetAllTargetsSummary();
                    // The all-targets summary is matched first and gets its own error handler; any
                    // other ID is looked up among the summaries.
                    if (allTargetsSummary.UniqueID == uniqueId)
                    {
                        invoker = new AssistantInvoker(PublishIcon, allTargetsSummary, GetDisplaySettings(allTargetsSummary.ConfigurationID), SettingStorage.GetClientSettings().General, SummaryColDefs.DeleteAspect(), Connection.License.EffectiveMode, true);
                        invoker.DeleteBitmap += OnAllTargetsSummaryError;
                    }
                    else
                    {
                        ISummary summary = PublishIcon.FindSummaryByUniqueID(uniqueId);
                        if (summary != null)
                        {
                            invoker = new AssistantInvoker(PublishIcon, summary, GetDisplaySettings(summary.ConfigurationID), SettingStorage.GetClientSettings().General, SummaryColDefs.DeleteAspect(), Connection.License.EffectiveMode, true);
                            invoker.DeleteBitmap += OnSummaryError;
                        }
                    }

                    if (invoker == null)
                    {
                        // Thrown when neither summary matches, so nothing is cached for an unknown
                        // ID.
                        throw new TargetNotFoundException(string.Format(ConfigSet.PublishIcon(6445), targetKey, ConfigSet.PublishIcon(6464)));
                    }

                    // Cached before its view state is set; other callers cannot see it until setup
                    // ends because they wait on the same lock.
                    pt[uniqueId] = invoker;
                    invoker.sx.IsLiveScrolling = true;
                    invoker.sx.InteractionMode = StreamStream.ContextType.nameID;
                    invoker.sx.DefaultFocusPeriod = TimeSpan.FromMinutes(5.0);
                    invoker.sx.TimeGraphPeriod = TimeSpan.FromMinutes(5.0);
                    invoker.sx.FocusPeriod = TimeSpan.FromMinutes(5.0);
                }

                return invoker;
            }
        }

        /// <summary>
        /// Picks the configuration with a matching ID and wraps it in display settings; when no
        /// configuration matches, the defaults are returned.
        /// </summary>
        private DisplaySettings GetDisplaySettings(string configurationId)
        {
            DisplaySettings settings = DisplaySettings.GetDefaults();
            // Loads configurations from the server only on first need and keeps them until a
            // settings change replaces them.
            IBaseConfiguration[] availableConfigurations = Configurations ?? (Configurations = PublishIcon.GetConfigurations());
            int index = Array.FindIndex(availableConfigurations, (IBaseConfiguration configuration) => configuration.ID == configurationId);
            if (index >= 0)
            {
                settings = new DisplaySettings(ToolboxList.PublishIcon(availableConfigurations[index]));
            }

            return settings;
        }

        /// <summary>
        /// Like the two handlers below, it only forwards the exception to ReportError.
        /// </summary>
        private void OnStoreTableError(Exception exception)
        {
            ReportError(exception);
        }

        private void OnAllTargetsSummaryError(Exception exception)
        {
            ReportError(exception);
        }

        private void OnSummaryError(Exception exception)
        {
            ReportError(exception);
        }
    }
}
