/*
 * Loads and saves one monitoring session in SQLite: the Sessions row, its hosts, routes, sample
 * sets and comments. EnablePlugin can claim a named system semaphore for the session id and then
 * read the Sessions row. ClearOutline creates the row the first time the session is saved, and
 * IncreaseActivity writes everything unsaved in one transaction. Routes and sample sets are read
 * lazily by id range or time window, and latency blobs are decoded into float arrays. Database
 * work runs as lambdas over a SqliteConnection passed to the database field's wrappers. Most
 * writers first check OrderWindow and whether DbID is positive, since 0 means the session has no
 * row yet.
 */
using System;
using System.CodeDom;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Seldevel;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Persistence;
using Microsoft.Data.Sqlite;
namespace IxdaRex
{

    /// <summary>
    /// Represents a session.
    /// </summary>
    public partial class ProcessStack : EmulatorLoader
    {
        /// <summary>
        /// Backing delegate for the ReduceMethod event. EditMemory invokes it with the repaired
        /// route ids, the sample set ids, the count of updated rows and any errors.
        /// </summary>
        private PaneLoader missingDataError;
        private GroupAttribute<SqliteConnection> database;
        /// <summary>
        /// Backing delegate for the UncheckGroup event; QuoteMenu is the only shown caller.
        /// </summary>
        private System.Action changed;
        /// <summary>
        /// Backing delegate for the UpdateMemory event. AttachSymbol invokes it with each sample
        /// set it has handled.
        /// </summary>
        private System.Action<MenuList> sampleSetSaved;
        /// <summary>
        /// Row id of the session in Sessions; 0 means the session has no row yet. EnablePlugin sets
        /// it when loading, ClearOutline when inserting, and ExtractAssembly resets it to 0.
        /// </summary>
        private int dbId;
        private string sessionId;
        private long hubSessionId;
        private string sentinelId;
        private long hubSentinelId;
        private string magnetoId;
        private CollectorMode collectorMode;
        private SessionPersistenceMode persistenceMode;
        private int adHocLoadCycles;
        private string originalTarget;
        private DynamicDnsMode dynamicDnsMode;
        private AspectFactory persistence;
        /// <summary>
        /// Last sample set written by EnablePage. The next synthetic timeout sample set uses it so
        /// that it is not placed at or before a stored one.
        /// </summary>
        private MenuList BackupSet;

        private List<OutlineFactory> openCommands = new List<OutlineFactory>();
        /// <summary>
        /// Route ids that EditMemory is repairing right now, used as a concurrent set with null
        /// values. TryAdd lets only one background repair handle a given id at a time.
        /// </summary>
        private ConcurrentDictionary<int, object> routesBeingRepaired = new ConcurrentDictionary<int, object>();

        /// <summary>
        /// A positive id marks the session as already stored, so AttachCondition is true at once.
        /// With 0, the first save creates the row. onError may be null; CloneNetwork calls it
        /// through ?. only.
        /// </summary>
        public ProcessStack(AspectFactory store, GroupAttribute<SqliteConnection> connectionGroup, int id, Action<Exception> onError)
        {
            DbID = id;
            persistence = store;
            database = connectionGroup;
            errorHandler = onError;
        }

        /// <summary>
        /// Lock-free event accessor. It reads the current delegate, builds the combined one, and
        /// swaps it in with CompareExchange only if the field still holds what was read. Otherwise
        /// it retries with the value another thread stored. For example, if two threads subscribe
        /// at once, one swap fails, its loop sees the other handler, and it combines again, so no
        /// subscription is lost.
        /// </summary>
        public event PaneLoader ReduceMethod
        {
            add
            {
                PaneLoader backupHandler = missingDataError;
                PaneLoader tmp;

                do
                {
                    tmp = backupHandler;
                    PaneLoader resultProcessor = VectorManager.ReduceMethod(System.Delegate.Combine(tmp, value));
                    // CompareExchange returns the value it found in the field. That value equals
                    // tmp only when the swap took place, and that is the loop's exit test.
                    backupHandler = Interlocked.CompareExchange<PaneLoader>(ref missingDataError, resultProcessor, tmp);
                }
                while (backupHandler != tmp);
            }
            // Removal uses the same retry loop with Delegate.Remove. Removing a handler that is
            // not subscribed leaves the list unchanged.
            remove
            {
                PaneLoader backupHandler = missingDataError;
                PaneLoader tmp;

                do
                {
                    tmp = backupHandler;
                    PaneLoader resultProcessor = VectorManager.ReduceMethod(System.Delegate.Remove(tmp, value));
                    backupHandler = Interlocked.CompareExchange<PaneLoader>(ref missingDataError, resultProcessor, tmp);
                }
                while (backupHandler != tmp);
            }
        }
        /// <summary>
        /// Same compare-and-swap accessor as ReduceMethod, over the changed field, with the
        /// delegate passed through DiskDesigner.ReduceMethod.
        /// </summary>
        public event System.Action UncheckGroup
        {
            add
            {
                System.Action backupHandler = changed;
                System.Action tmp;

                do
                {
                    tmp = backupHandler;
                    System.Action resultProcessor = DiskDesigner.ReduceMethod(System.Delegate.Combine(tmp, value));
                    backupHandler = Interlocked.CompareExchange(ref changed, resultProcessor, tmp);
                }
                while (backupHandler != tmp);
            }
            remove
            {
                System.Action backupHandler = changed;
                System.Action tmp;

                do
                {
                    tmp = backupHandler;
                    System.Action resultProcessor = DiskDesigner.ReduceMethod(System.Delegate.Remove(tmp, value));
                    backupHandler = Interlocked.CompareExchange(ref changed, resultProcessor, tmp);
                }
                while (backupHandler != tmp);
            }
        }
        /// <summary>
        /// Same compare-and-swap accessor over sampleSetSaved, with the delegate passed through
        /// ToolboxType.ReduceMethod.
        /// </summary>
        public event System.Action<MenuList> UpdateMemory
        {
            add
            {
                System.Action<MenuList> backupHandler = sampleSetSaved;
                System.Action<MenuList> tmp;

                do
                {
                    tmp = backupHandler;
                    System.Action<MenuList> resultProcessor = ToolboxType.ReduceMethod(System.Delegate.Combine(tmp, value));
                    backupHandler = Interlocked.CompareExchange(ref sampleSetSaved, resultProcessor, tmp);
                }
                while (backupHandler != tmp);
            }
            remove
            {
                System.Action<MenuList> backupHandler = sampleSetSaved;
                System.Action<MenuList> tmp;

                do
                {
                    tmp = backupHandler;
                    System.Action<MenuList> resultProcessor = ToolboxType.ReduceMethod(System.Delegate.Remove(tmp, value));
                    backupHandler = Interlocked.CompareExchange(ref sampleSetSaved, resultProcessor, tmp);
                }
                while (backupHandler != tmp);
            }
        }

        /// <summary>
        /// Raises UncheckGroup for all current subscribers. It does nothing when there are none.
        /// </summary>
        public void QuoteMenu()
        {
            if (changed == null)
            {
                return;
            }
            changed();
        }

        /// <summary>
        /// Database ID of the session.
        /// </summary>
        public int DbID
        {
            get { return dbId; }
            private set { dbId = value; }
        }

        /// <summary>
        /// Monitoring session id
        /// </summary>
        public string SessionID
        {
            get { return sessionId; }
            set { sessionId = value; }
        }

        /// <summary>
        /// Session ID on Hub
        /// </summary>
        public long HubSessionID
        {
            get { return hubSessionId; }
            set { hubSessionId = value; }
        }

        /// <summary>
        /// Monitor session id of Sentinel that loaded this session
        /// </summary>
        public string SentinelID
        {
            get { return sentinelId; }
            set { sentinelId = value; }
        }

        /// <summary>
        /// Session ID on Hub that triggered this session
        /// </summary>
        public long HubSentinelID
        {
            get { return hubSentinelId; }
            set { hubSentinelId = value; }
        }

        /// <summary>
        /// Monitor session id of Magneto at startup
        /// </summary>
        public string MagnetoID
        {
            get { return magnetoId; }
            set { magnetoId = value; }
        }

        public CollectorMode CollectorMode
        {
            get { return collectorMode; }
            set { collectorMode = value; }
        }

        /// <summary>
        /// How this session is persisted.
        /// </summary>
        public SessionPersistenceMode PersistenceMode
        {
            get { return persistenceMode; }
            private set { persistenceMode = value; }
        }

        /// <summary>
        /// If this session has ad hoc load cycles, this is the number of cycles in that load
        /// </summary>
        public int AdHocLoadCycles
        {
            get { return adHocLoadCycles; }
            private set { adHocLoadCycles = value; }
        }

        /// <summary>
        /// True when the session has been stored in the database
        /// </summary>
        public bool AttachCondition
        {
            // Derived only from DbID, so it turns true as soon as ClearOutline or EnablePlugin
            // sets a positive id. It turns false again after ExtractAssembly.
            get { return DbID > 0; }
        }

        public string OriginalTarget
        {
            get { return originalTarget; }
            set { originalTarget = value; }
        }

        public DynamicDnsMode DynamicDnsMode
        {
            get { return dynamicDnsMode; }
            set { dynamicDnsMode = value; }
        }

        /// <summary>
        /// Cleared at the start of IncreaseActivity. Set by UnregisterView.
        /// </summary>
        public bool NoEntitiesInserted
        {
            get { return noEntitiesInserted; }
            set { noEntitiesInserted = value; }
        }

        /// <summary>
        /// Returns true unless Registry.ReduceMethod holds for the entities' first DateTime bound
        /// against DateTime.MaxValue. In that case it returns true only if Registry.ReduceMethod
        /// does not hold for the second bound against DateTime.MinValue. GenerateFile uses it to
        /// decide whether those bounds are used to narrow the requested window.
        /// </summary>
        private bool BuildSolution(TreeNodeStream entities)
        {
            if (Registry.ReduceMethod(entities.ReduceMethod, DateTime.MaxValue))
            {
                return !Registry.ReduceMethod(entities.UncheckGroup, DateTime.MinValue);
            }
            return true;
        }

        /// <summary>
        /// Named system semaphore ("monitoring:" plus the session id) held while this object has
        /// the session open exclusively. It is null when nothing is held.
        /// </summary>
        public Semaphore agn;

        /// <summary>
        /// Virtual hook that by default only releases the session semaphore through DeleteDevice.
        /// </summary>
        public virtual void JoinSymbol()
        {
            DeleteDevice();
        }

        /// <summary>
        /// Interlocked.Exchange takes the semaphore and leaves null in one step, so only one caller
        /// gets a non-null value and releases it. A second call, or a call when none was held,
        /// returns at once.
        /// </summary>
        public void DeleteDevice()
        {
            Semaphore semaphore = System.Threading.Interlocked.Exchange(ref agn, (Semaphore)null);
            if (semaphore == null)
            {
                return;
            }
            var semaphoreCountPrev = semaphore.Release();
        }

        /// <summary>
        /// Runs the connection overload through database.UpdateMemory and returns its result, so
        /// callers need no open connection.
        /// </summary>
        public bool EnablePlugin(string sessionId, bool exclusive = true)
        {
            return database.UpdateMemory(connection => EnablePlugin(sessionId, connection, exclusive));
        }

        /// <summary>
        /// Sets the monitoring session ID and attempts to load the session.
        /// </summary>
        /// <returns>true if the monitoring session was loaded; otherwise, false if the monitoring session couldn't be loaded.</returns>
        /// <exception cref="SessionAlreadyInUseException">If monitoring session already in use.</exception>
        public bool EnablePlugin(string sessionId, SqliteConnection connection, bool exclusive = true)
        {
            // The exclusive claim comes first, so a session already open elsewhere is rejected
            // before any row is read.
            if (exclusive)
            {
                // A semaphore from an earlier session opened on this object is released before the
                // new claim. Otherwise this object would keep a claim on two session ids at once.
                Semaphore semaphore = Interlocked.Exchange(ref agn, (Semaphore)null);
                if (semaphore == null)
                {
                }
                else
                {
                    int result = semaphore.Release();
                }

                // The semaphore is named by session id, so every opener of the same id shares one
                // count of 1. The first one creates it, and later ones open it.
                if (!Semaphore.TryOpenExisting("monitoring:" + sessionId, out agn))
                {
                    agn = new Semaphore(1, 1, "monitoring:" + sessionId);
                }
                // Waits at most 50 ms for the single slot. If another holder keeps it, agn is
                // cleared so DeleteDevice will not release a slot this object never got, and the
                // exception is thrown.
                if (!agn.WaitOne(50))
                {
                    agn = null;
                    throw new SessionAlreadyInUseException("A monitoring session is already opened");
                }
            }

            // SessionID is set even when no row matches. The method then returns false, and DbID
            // keeps its earlier value.
            SessionID = sessionId;
            bool loaded = false;
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = @"SELECT _ID, SessionPersistenceMode, OriginalTarget, DynamicDnsMode, MagnetoID, SentinelID, HubSentinelID, CollectorMode, HubSessionID FROM Sessions WHERE SessionID = $SessionID";
                command.Parameters.AddWithValue("$SessionID", SessionID.ToString());
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        DbID = reader.GetInt32(0);
                        // SQLite hands integer columns back as Int64. A NULL or non-integer value
                        // falls back to mode 0 through the nullable cast.
                        PersistenceMode = (SessionPersistenceMode)(int)(reader.GetValue(1) as long? ?? 0L);
                        OriginalTarget = reader.GetString(2);
                        DynamicDnsMode = (DynamicDnsMode)reader.GetInt32(3);
                        // The optional id columns may be NULL. Strings become null and the hub ids
                        // become 0, the same sentinels ClearOutline uses when it skips writing
                        // them.
                        MagnetoID = reader.IsDBNull(4) ? null : reader.GetString(4);
                        SentinelID = reader.IsDBNull(5) ? null : reader.GetString(5);
                        HubSentinelID = reader.IsDBNull(6) ? 0 : reader.GetInt64(6);
                        CollectorMode = (CollectorMode)reader.GetInt32(7);
                        HubSessionID = reader.IsDBNull(8) ? 0 : reader.GetInt64(8);
                        // Loaded only when a row was found and its _ID is positive.
                        loaded = DbID > 0;
                    }
                }
            }
            return loaded;
        }

        /// <summary>
        /// Only sets the flag; IncreaseActivity clears it again when it starts.
        /// </summary>
        public void UnregisterView()
        {
            NoEntitiesInserted = true;
        }

        private bool noEntitiesInserted;

        /// <summary>
        /// Create a new session if session hasn't been created yet.
        /// </summary>
        public bool ClearOutline(TreeNodeStream entities, Hosts hosts)
        {
            // Returns false when a row already exists or OrderWindow is false. A true result means
            // a row was created by this call, and HidePage, TestDirectory and LoadBitmap pass it
            // on to persistence.GenerateFile as userCreatedNewSession.
            if (DbID != 0 || !OrderWindow)
            {
                return false;
            }

            database.UncheckGroup(connection =>
            {
                using (var tran = connection.BeginTransaction())
                {
                    using (var insertCommand = connection.CreateCommand())
                    {
                        // The insert runs with every parameter NULL (Microsoft.Data.Sqlite refuses
                        // unbound ones), and the real values are written by the update right after
                        // it, once the new row id is known.
                        insertCommand.CommandText = @"INSERT INTO Sessions(SessionPersistenceMode, DynamicDnsMode, OriginalTarget, SessionID, MagnetoID, SentinelID, HubSentinelID, HubSessionID, CollectorMode) "
                            + @"VALUES ($SessionPersistenceMode, $DynamicDnsMode, $OriginalTarget, $SessionID, $MagnetoID, $SentinelID, $HubSentinelID, $HubSessionID, $CollectorMode);";
                        foreach (string name in new[] { "$SessionPersistenceMode", "$DynamicDnsMode", "$OriginalTarget", "$SessionID", "$MagnetoID", "$SentinelID", "$HubSentinelID", "$HubSessionID", "$CollectorMode" })
                            insertCommand.Parameters.AddWithValue(name, DBNull.Value);
                        int insertResult = insertCommand.ExecuteNonQuery();
                        insertCommand.Parameters.Clear();


                        // The value PartitionContext.ReduceMethod returns for this connection
                        // becomes DbID. That DbID then keys every UPDATE below and the Hosts
                        // insert, so it must be read right after the Sessions INSERT and before
                        // any other insert.
                        this.DbID = PartitionContext.ReduceMethod(connection);
                        insertCommand.CommandText = @"UPDATE Sessions SET CollectorMode = $CollectorMode, SessionPersistenceMode = $SessionPersistenceMode, DynamicDnsMode = $DynamicDnsMode, SessionID = $SessionID, OriginalTarget = $OriginalTarget WHERE _ID = $_ID;";
                        insertCommand.Parameters.AddWithValue("$CollectorMode", (int)this.CollectorMode);
                        insertCommand.Parameters.AddWithValue("$SessionPersistenceMode", (int)this.PersistenceMode);
                        insertCommand.Parameters.AddWithValue("$DynamicDnsMode", (int)this.DynamicDnsMode);
                        insertCommand.Parameters.AddWithValue("$SessionID", this.SessionID.ToString());
                        insertCommand.Parameters.AddWithValue("$OriginalTarget", this.OriginalTarget);
                        insertCommand.Parameters.AddWithValue("$_ID", this.DbID);
                        var cnt = insertCommand.ExecuteNonQuery();
                        insertCommand.Parameters.Clear();
                        // The optional ids are written only when set. Unset ones stay NULL, which
                        // EnablePlugin reads back as null or 0.
                        if (!string.IsNullOrEmpty(MagnetoID))
                        {
                            insertCommand.CommandText = @"UPDATE Sessions SET MagnetoID = $MagnetoID WHERE _ID = $_ID";
                            insertCommand.Parameters.AddWithValue("$MagnetoID", MagnetoID);
                            insertCommand.Parameters.AddWithValue("$_ID", this.DbID);
                            cnt = insertCommand.ExecuteNonQuery();
                            insertCommand.Parameters.Clear();
                        }
                        if (!string.IsNullOrEmpty(SentinelID))
                        {
                            insertCommand.CommandText = @"UPDATE Sessions SET SentinelID = $SentinelID WHERE _ID = $_ID";
                            insertCommand.Parameters.AddWithValue("$SentinelID", SentinelID);
                            insertCommand.Parameters.AddWithValue("$_ID", this.DbID);
                            cnt = insertCommand.ExecuteNonQuery();
                            insertCommand.Parameters.Clear();
                        }
                        if (HubSentinelID != 0)
                        {
                            insertCommand.CommandText = @"UPDATE Sessions SET HubSentinelID = $HubSentinelID WHERE _ID = $_ID";
                            insertCommand.Parameters.AddWithValue("$HubSentinelID", HubSentinelID);
                            insertCommand.Parameters.AddWithValue("$_ID", this.DbID);
                            cnt = insertCommand.ExecuteNonQuery();
                            insertCommand.Parameters.Clear();
                        }
                        if (HubSessionID != 0)
                        {
                            insertCommand.CommandText = @"UPDATE Sessions SET HubSessionID = $HubSessionID WHERE _ID = $_ID";
                            insertCommand.Parameters.AddWithValue("$HubSessionID", HubSessionID);
                            insertCommand.Parameters.AddWithValue("$_ID", this.DbID);
                            cnt = insertCommand.ExecuteNonQuery();
                            insertCommand.Parameters.Clear();
                        }

                        // A new session needs a target host without a row. A host that already has
                        // a DbID makes the method throw, so the transaction is disposed without
                        // Commit and its writes are rolled back.
                        if (hosts.TargetHost.DbID == 0) //insert the target host
                        {

                            insertCommand.CommandText = @"INSERT INTO Hosts(SessionID, IP, HostName, Description, HostID, UpdateNumber) VALUES ($SessionID, $IP, $HostName, $Description, $HostID, 0)";
                            insertCommand.Parameters.AddWithValue("$SessionID", this.DbID);
                            insertCommand.Parameters.AddWithValue("$IP", hosts.TargetHost.IPAddress.ToString());
                            insertCommand.Parameters.AddWithValue("$HostName", hosts.TargetHost.HostName);
                            insertCommand.Parameters.AddWithValue("$Description", hosts.TargetHost.AliasName);
                            insertCommand.Parameters.AddWithValue("$HostID", hosts.TargetHost.HostID);
                            var cntHosts = insertCommand.ExecuteNonQuery();
                            insertCommand.Parameters.Clear();
                            // The new Hosts row id is stored on the target host and in
                            // Sessions.TargetHostDbID. UncheckForm uses the Sessions link to find
                            // the target host again on load.
                            var lastInsertedHostID = PartitionContext.ReduceMethod(connection);
                            hosts.TargetHost.DbID = lastInsertedHostID;
                            insertCommand.CommandText = @"UPDATE Sessions SET TargetHostDbID = $TargetHostDbID WHERE _ID = $_ID";
                            insertCommand.Parameters.AddWithValue("$TargetHostDbID", lastInsertedHostID);
                            insertCommand.Parameters.AddWithValue("$_ID", this.DbID);
                            var cntInsertHostDB = insertCommand.ExecuteNonQuery();
                            insertCommand.Parameters.Clear();

                            hosts.TargetHost.DbID = lastInsertedHostID;
                        }
                        else
                        {
                            throw new Exception("target host had a database ID but we are inserting a new session, this shouldn't happen.");
                        }
                        // Commit happens before IncreaseActivity below, so the session and target
                        // host rows are in place before the bulk save opens its own transaction.
                        tran?.Commit();
                    }
                }
                // IncreaseActivity calls ClearOutline again. DbID is now non-zero, so that inner
                // call returns false right away, and the recursion stops after one level.
                IncreaseActivity(entities, hosts, null);
            });


            // Runs after the database lambda, once the row and the first bulk save are done.
            persistence.QuoteLine();
            return true;
        }

        /// <summary>
        /// Final load check: loading ends with an ArgumentOutOfRangeException if no target host was
        /// found among the session's hosts.
        /// </summary>
        private void QuoteLine(Hosts hosts)
        {
            if (hosts.TargetHost == null)
            {
                throw new ArgumentOutOfRangeException("target host was null");
            }
        }

        /// <summary>
        /// C# does not let a lambda assign out parameters. So locals, pre-filled with UtcNow, take
        /// the values inside the lambda and are copied out after it returns.
        /// </summary>
        public void ReducePlugin(TreeNodeStream entities, Hosts hosts, out DateTime start, out DateTime end)
        {
            DateTime purgeDate = DateTime.UtcNow;
            DateTime deleteBeforeDate = DateTime.UtcNow;
            database.ReduceMethod((connection) =>
           {
               ReducePlugin(entities, hosts, out purgeDate, out deleteBeforeDate, connection);
           });
            start = purgeDate;
            end = deleteBeforeDate;
        }

        /// <summary>
        /// The order matters. UncheckForm fills hosts and sets the target host that QuoteLine
        /// checks at the end. CleanGroup is skipped in Magneto collector mode, and comments are
        /// merged last by CloneNetwork.
        /// </summary>
        public void ReducePlugin(TreeNodeStream entities, Hosts hosts, out DateTime start, out DateTime end, SqliteConnection connection)
        {
            GenerateConfig(out start, out end, connection);


            UncheckForm(entities, hosts, connection);
            if (CollectorMode != CollectorMode.Magneto)
            {
                CleanGroup(entities, hosts, connection);
            }
            CloneNetwork(entities, connection);

            QuoteLine(hosts);
        }
        /// <summary>
        /// MIN over Sessions rows with CollectorMode 0. CheckActivator turns a NULL result, when no
        /// rows match, into UtcNow.
        /// </summary>
        private void Order(out DateTime firstStart, SqliteConnection connection)
        {
            string query = @"SELECT MIN(StartTime) FROM Sessions WHERE CollectorMode = 0";
            CheckActivator(out firstStart, connection, query);
        }

        /// <summary>
        /// MAX counterpart of Order, read the same way through CheckActivator.
        /// </summary>
        private void BatchBuildPane(out DateTime lastStart, SqliteConnection connection)
        {
            string query = @"SELECT MAX(StartTime) FROM Sessions WHERE CollectorMode = 0";
            CheckActivator(out lastStart, connection, query);
        }

        /// <summary>
        /// Both guards throw rather than return, so GenerateConfig and ReducePlugin fail on an
        /// unstored session. Only the first result row is used. A NULL value or an empty result
        /// gives UtcNow, and otherwise the stored integer is converted by
        /// PluginLoader.ClearTemplate.
        /// </summary>
        private void CheckActivator(out DateTime value, SqliteConnection connection, string query)
        {
            if (!OrderWindow)
            {
                throw new PersistenceNotInitializedException("persistence has not been initialized");
            }

            if (!AttachCondition)
            {
                throw new SessionHasNotBeenPersistedException("persistence has not been initialized");
            }

            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = query;
                SqliteParameter DBIdParam = command.Parameters.AddWithValue("dbID", (object)DbID);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object val = reader.GetValue(0);
                        value = val == DBNull.Value ? DateTime.UtcNow : PluginLoader.ClearTemplate((long)val);
                        return;
                    }
                }
            }
            value = DateTime.UtcNow;
        }

        /// <summary>
        /// Fills start from Order and end from BatchBuildPane. Each makes its own query and guard
        /// checks.
        /// </summary>
        public void GenerateConfig(out DateTime start, out DateTime end, SqliteConnection connection)
        {
            Order(out start, connection);
            BatchBuildPane(out end, connection);
        }

        /// <summary>
        /// Returns at most maxRoutes routes of this session, each with its hops filled in. A route
        /// already in entities.Routes is reused as is. A route not in memory is created incomplete
        /// and registered, and then filled in a second pass.
        /// </summary>
        public List<PartitionEventArgs> DisconnectLine(TreeNodeStream entities, Hosts hosts, int maxRoutes)
        {
            return database.UpdateMemory(connection =>
            {
                List<PartitionEventArgs> routes = new List<PartitionEventArgs>();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    // At most maxRoutes routes are read; routes already in memory are reused rather
                    // than loaded again.
                    command.CommandText = string.Format(@"SELECT _ID, Popularity, RouteIDInDB FROM Routes WHERE SessionID = {0} LIMIT {1}", DbID, maxRoutes);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            long routeDbID = reader.GetInt64(0);
                            // Linear search over the loaded routes for each row, so a row with a
                            // matching DbID never creates a second object for the same route.
                            PartitionEventArgs route = entities.Routes.UpdateMemory.FirstOrDefault(loadedRoute => loadedRoute.DbID == routeDbID);
                            if (route == null)
                            {
                                route = new PartitionEventArgs() { IsComplete = false, DbID = routeDbID, ReduceMethod = reader.GetInt32(1) };
                                // With a RouteIDInDB value the route is registered through
                                // UnregisterView. Without one it goes through IncreaseActivity,
                                // and SaveBuilder then passes its DbID and RouteID to
                                // DeploymentQueue.
                                if (!reader.IsDBNull(2))
                                {
                                    route.RouteID = reader.GetInt64(2);
                                    entities.Routes.UnregisterView(route);
                                }
                                else
                                {
                                    entities.Routes.IncreaseActivity(route);
                                    SaveBuilder(connection, route);
                                }
                            }
                            routes.Add(route);
                        }
                    }

                    // The hop queries run only after the route reader is disposed, because the
                    // same command object is reused with new text.
                    foreach (var route in routes)
                    {
                        if (!route.IsComplete)
                        {
                            // The ip column is matched against host DbID below, so it holds a
                            // Hosts row id, not an address.
                            command.CommandText = string.Format(@"SELECT ip, hop FROM RouteHosts WHERE RouteID = {0}", route.DbID);
                            using (var readerInner = command.ExecuteReader())
                            {
                                while (readerInner.Read())
                                {
                                    var ip = readerInner.GetInt32(0);
                                    var ttl = readerInner.GetByte(1);
                                    // The byte hop number is the key. A hop whose host id is not
                                    // in the host list is stored as null, because FirstOrDefault
                                    // returns null.
                                    route.Hosts.Set(ttl,
                                        hosts.GetHostsCopy()
                                        .FirstOrDefault(host => host.DbID == ip));
                                }
                            }
                            // Marked complete after its hops are read, so later calls that reuse
                            // this route skip the hop query.
                            route.IsComplete = true;
                        }
                    }
                }
                return routes;
            });
        }

        /// <summary>
        /// Rebuilds the host list from this session's Hosts rows and picks the target host by
        /// matching each row id with Sessions.EmptyHostDBID. For example, with EmptyHostDBID 5 and
        /// a row with _ID 5 and HostID 0, that row becomes the empty host and then the target host.
        /// </summary>
        private void UncheckForm(TreeNodeStream entities, Hosts hosts, SqliteConnection connection)
        {
            // Stays 0 if the Sessions row is missing.
            int emptyHostDBID = 0;
            using (SqliteCommand command = connection.CreateCommand())
            {

                command.CommandText = string.Format(@"SELECT EmptyHostDBID FROM Sessions WHERE _ID = {0}", DbID);
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        emptyHostDBID = reader.GetInt32(0);
                    }
                }

                //add all the session TargetHosts
                command.CommandText = string.Format(@"SELECT _ID, IP, HostName, Description, HostID, UpdateNumber FROM Hosts WHERE SessionID = {0}", DbID);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var host = AddBuilder(reader);
                        // A positive HostID is added as a known host. A host with HostID 0 or less
                        // is an empty host, and at most one is kept per session.
                        if (host.HostID > 0)
                        {
                            hosts.AddHostWithKnownID(host);
                        }
                        else if (hosts.EmptyHost.DbID == 0) //first empty host in this session, record it's DBID
                        {
                            hosts.ReplaceEmptyHost(host);
                        }
                        else
                        {
                            // Any later empty host row is a duplicate. Sessions.EmptyHostDBID is
                            // pointed at the kept empty host and the duplicate Hosts row is
                            // deleted, so the row is replaced by the kept host in memory too.
                            using (SqliteCommand updateCommand = connection.CreateCommand())
                            {
                                updateCommand.CommandText = string.Format(@"UPDATE Sessions SET EmptyHostDBID = {0} WHERE _ID = {1}", hosts.EmptyHost.DbID, DbID);
                                var ct1 = updateCommand.ExecuteNonQuery();
                                updateCommand.CommandText = string.Format(@"DELETE FROM Hosts WHERE _ID = {0}", host.DbID);
                                var ct2 = updateCommand.ExecuteNonQuery();
                            }
                            host = hosts.EmptyHost;
                        }
                        if (host.DbID == emptyHostDBID)
                        {
                            hosts.SetTargetHost(host);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Reads all of this session's comment rows. Rows without a CommentID take CommentID and
        /// UpdateNumber from the matching in-memory comment found by LoadBitmap on date and
        /// contents, and are written back with WindowResolver. Every row is then passed to
        /// entities.Comments.HidePage. A failure is passed to errorHandler rather than thrown.
        /// </summary>
        private void CloneNetwork(TreeNodeStream entities, SqliteConnection connection)
        {
            //Comments
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = string.Format(@"SELECT _ID, Timestamp, Comment, CommentID, UpdateNumber, Deleted FROM sessionComments WHERE SessionID = {0}", DbID);
                List<PaneHelper> comments = new List<PaneHelper>();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        PaneHelper commentRow = new PaneHelper();
                        commentRow.DbID = reader.GetInt32(0);
                        commentRow.Date = PluginLoader.ClearTemplate(reader.GetInt64(1));
                        commentRow.Contents = reader.GetString(2);
                        // Deleted is set only when the column is non-NULL and exactly 1.
                        if (!reader.IsDBNull(5) && reader.GetInt32(5) == 1)
                        {
                            commentRow.Deleted = true;
                        }
                        if (!reader.IsDBNull(3))
                        {
                            commentRow.CommentID = reader.GetInt64(3);
                            if (!reader.IsDBNull(4)) commentRow.UpdateNumber = reader.GetInt64(4);
                            comments.Add(commentRow);
                        }
                        else
                        {
                            comments.Add(commentRow);
                        }
                    }
                }
                WindowResolver InsertCommand = null;
                SqliteTransaction transaction = null;
                try
                {
                    foreach (PaneHelper commentRow in comments)
                    {
                        if (commentRow.CommentID == 0)//no parent, add new comment
                        {
                            //look for it in the comments table
                            PaneHelper commentQuery = entities.Comments.LoadBitmap(commentRow.Date, commentRow.Contents);
                            // The transaction and write command are created lazily, so a session
                            // whose comments all have ids does no write at all.
                            if (InsertCommand == null)
                            {
                                transaction = connection.BeginTransaction();
                                InsertCommand = new WindowResolver(connection);
                            }
                            InsertCommand.IDParam.Value = commentRow.DbID;
                            // The chained assignment updates both the row object and the command
                            // parameter, so the in-memory comment and the database agree.
                            InsertCommand.CommentIDParam.Value = commentRow.CommentID = commentQuery.CommentID;
                            InsertCommand.UpdateNumberParam.Value = commentRow.UpdateNumber = commentQuery.UpdateNumber;

                            InsertCommand.LoadPackage();
                        }
                        entities.Comments.HidePage(commentRow);
                    }
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
                catch (Exception ex)
                {
                    errorHandler?.Invoke(new Exception("An exception occured while cloning comments", ex));
                }
                finally
                {
                    // The transaction is disposed in every case. When an exception came before
                    // Commit, this rolls back the comment writes.
                    transaction?.Dispose();
                    InsertCommand?.Dispose();
                }

            }
        }

        /// <summary>
        /// Supplied by the constructor and may be null; it is only ever invoked through ?..
        /// </summary>
        private readonly Action<Exception> errorHandler;

        /// <summary>
        /// Reads Sessions.LastHubSampleSetID, the value TestDirectory writes. ExecuteScalar gives
        /// null when no row matches. If PaneContext.ReduceMethod returns null for the value, it is
        /// converted to a long and passed to entities.Routes.LoadPackage.
        /// </summary>
        private void CleanGroup(TreeNodeStream entities, Hosts hosts, SqliteConnection connection)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = string.Format(@"SELECT LastHubSampleSetID FROM Sessions WHERE _ID = {0}", DbID);
                var lastHubSampleSetFromDB = command.ExecuteScalar();
                if (lastHubSampleSetFromDB != null)
                {
                    if (PaneContext.ReduceMethod(lastHubSampleSetFromDB) == null)
                    {
                        var lastHubSampleSet = Convert.ToInt64(lastHubSampleSetFromDB);
                        entities.Routes.LoadPackage(lastHubSampleSet);
                    }
                }
            }
        }

        [Obsolete("Sometimes with oscillating routes, loading all can exhaust memory. Lazy load routes as needed with LoadRoute(..)")]
        private void RegisterOutline(TreeNodeStream entities, Hosts hosts, SqliteConnection connection)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = string.Format(@"SELECT _ID, Popularity, RouteIDInDB FROM Routes WHERE TraceSessionID = {0}", DbID);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var route = new PartitionEventArgs() { IsComplete = true, DbID = reader.GetInt64(0), ReduceMethod = reader.GetInt32(1) };
                        if (!reader.IsDBNull(2))
                        {
                            route.RouteID = reader.GetInt64(2);
                            entities.Routes.UnregisterView(route);
                        }
                        else
                        {
                            entities.Routes.IncreaseActivity(route);
                            SaveBuilder(connection, route);
                        }
                    }
                }

                var myRoutes = entities.Routes.UpdateMemory;
                foreach (var route in myRoutes)
                {
                    command.CommandText = string.Format(@"SELECT ip, hop FROM RouteHosts WHERE RouteID = {0}", route.DbID);
                    using (var readerInner = command.ExecuteReader())
                    {
                        while (readerInner.Read())
                        {
                            var ip = readerInner.GetInt32(0);
                            var ttl = readerInner.GetByte(1);
                            route.Hosts.Set(ttl,
                                hosts.GetHostsCopy()
                                .FirstOrDefault(host => host.DbID == ip));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a route from its RouteHosts rows and returns null when it has no hop rows. In
        /// that case Routes is never queried and nothing is registered. Hop hosts are looked up by
        /// DbID in hosts.
        /// </summary>
        private PartitionEventArgs FindTemplate(TreeNodeStream entities, Hosts hosts, long routeId, SqliteConnection connection)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                PartitionEventArgs route = null;
                command.CommandText = string.Format(@"SELECT ip, hop FROM RouteHosts WHERE RouteID = {0}", routeId);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (route == null)
                        {
                            route = new PartitionEventArgs() { DbID = routeId, IsComplete = true };
                        }
                        var ip = reader.GetInt32(0);
                        var ttl = reader.GetByte(1);
                        route.Hosts.Set(ttl, hosts.GetByDbID(ip));
                    }
                }
                if (route != null)
                {
                    // Popularity and RouteIDInDB come from Routes. A NULL RouteIDInDB leaves
                    // RouteID at whatever PartitionEventArgs starts with.
                    command.CommandText = string.Format(@"SELECT Popularity, RouteIDInDB FROM Routes WHERE _ID = {0}", routeId);
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            route.ReduceMethod = reader.GetInt32(0);
                            if (!reader.IsDBNull(1))
                            {
                                route.RouteID = reader.GetInt64(1);
                            }
                        }
                    }
                }

                if (route != null)
                {
                    // A RouteID still at -1 is registered through IncreaseActivity, and
                    // SaveBuilder passes the route to DeploymentQueue. Any other RouteID is
                    // registered through UnregisterView.
                    if (route.RouteID == -1)
                    {
                        entities.Routes.IncreaseActivity(route);
                        SaveBuilder(connection, route);
                    }
                    else
                    {
                        var unused = entities.Routes.UnregisterView(route);
                    }
                }
                return route;
            }
        }


        /// <summary>
        /// Used to lazy load routes as needed... this reduces memory consumption considerably especially in scenarios where routes oscillate heavily.
        /// </summary>
        /// <param name="routeId">The route to load</param>
        public PartitionEventArgs IncreaseAddin(TreeNodeStream entities, Hosts hosts, long routeId)
        {
            // Looks the route up by RouteIDInDB within this session, not by row id. It returns
            // null when there is no match, and always builds a fresh object rather than reusing
            // one from entities.Routes.
            return database.UpdateMemory((connection) =>
            {
                using (SqliteCommand command = connection.CreateCommand())
                {
                    PartitionEventArgs route = new PartitionEventArgs() { RouteID = routeId, IsComplete = true };
                    command.CommandText = string.Format(@"SELECT Popularity, _ID FROM Routes WHERE SessionID = {0} AND RouteIDInDB = {1}", DbID, routeId);
                    using (var reader = command.ExecuteReader())
                    {
                        if (!reader.Read())
                        {
                            return null;
                        }
                        route.ReduceMethod = reader.GetInt32(0);
                        route.DbID = reader.GetInt64(1);
                    }
                    command.CommandText = string.Format(@"SELECT ip, hop FROM RouteHosts WHERE RouteID = {0}", route.DbID);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var ip = reader.GetInt32(0);
                            var ttl = reader.GetByte(1);
                            route.Hosts.Set(ttl, hosts.GetByDbID(ip));
                        }
                    }
                    entities.Routes.UnregisterView(route);
                    return route;
                }
            });
        }

        /// <summary>
        /// Used to lazy load sample sets as needed... this reduces memory consumption considerably especially in scenarios where routes oscillate heavily.
        /// </summary>
        /// <param name="firstId">First SampleSetID to load</param>
        /// <param name="lastId">last SampleSetID to load</param>
        /// <param name="limit">Limit of results to return</param>
        public MenuList[] SplitClient(TreeNodeStream entities, Hosts hosts, long firstId, long lastId, int limit)
        {
            List<MenuList> sampleSets = new List<MenuList>();
            List<Tuple<long, long>> missingRanges = new List<Tuple<long, long>>();
            // With nothing in memory, the whole requested range is read from the database.
            if (!entities.SampleSets.Any())
            {
                missingRanges.Add(Tuple.Create(firstId, lastId));
            }
            else
            {
                // Sample sets with positive ids run up to persistedMax; anything below that and
                // from firstId on is treated as missing and read from the database. For example,
                // with firstId 10 and persistedMax 50, range 10–49 is queried.
                int persistedMax = entities.SampleSets.QuoteLine.Where(ss => ss.DbID > 0).Select(ss => ss.DbID).DefaultIfEmpty().Max();
                if (persistedMax > firstId)
                {
                    missingRanges.Add(Tuple.Create(firstId, persistedMax - 1L));
                }
                // Unlike persistedMax, this maximum includes unsaved sample sets with DbID 0 or
                // below.
                int loadedMax = entities.SampleSets.QuoteLine.Max(ss => ss.DbID);
                if (lastId > loadedMax)
                {
                    // Ids past the highest loaded one, up to lastId, are read too, e.g.
                    // loadedMax 50 and lastId 80 gives 51–80.
                    missingRanges.Add(Tuple.Create(loadedMax + 1L, lastId));
                }
            }
            // Only complete sample sets with a positive DbID inside the range are taken from
            // memory. Incomplete ones are left to be read again from the database.
            sampleSets.AddRange(entities.SampleSets.QuoteLine.Where(ss => ss.IsComplete && ss.DbID > 0 && ss.DbID >= firstId && ss.DbID <= lastId));
            if (missingRanges.Any())
            {
                database.UpdateMemory((connection) =>
                {
                    foreach (var range in missingRanges)
                    {
                        using (ComponentProvider query = new ComponentProvider(connection))
                        {
                            query.SessionParam.Value = DbID;
                            query.StartDbIDParam.Value = range.Item1;
                            query.EndDbIDParam.Value = range.Item2;
                            query.LimitParam.Value = limit;
                            // Each reader is fully read by ReduceBitmap and disposed before the
                            // next range query runs on the same connection.
                            using (SqliteDataReader reader = query.ClearOutline())
                            {
                                sampleSets.AddRange(ReduceBitmap(connection, reader, entities, hosts));
                            }
                        }
                    }
                });
            }
            // Memory and database can return the same id. After sorting, the backward pass drops
            // each element equal to its left neighbour, so ids 10, 11, 11, 12 become 10, 11, 12.
            // Walking backwards keeps RemoveAt from shifting elements not yet checked.
            List<MenuList> sorted = sampleSets.OrderBy(ss => ss.DbID).ToList();
            for (int i = sorted.Count - 1; i > 0; i--)
            {
                if (sorted[i].DbID == sorted[i - 1].DbID)
                {
                    sorted.RemoveAt(i);
                }
            }
            return sorted.ToArray();
        }

        /// <summary>
        /// Used to lazy load sample sets as needed... this reduces memory consumption considerably especially in scenarios where routes oscillate heavily.
        /// </summary>
        /// <param name="start">Start time of first SampleSetID to load</param>
        /// <param name="end">End time of last SampleSetID to load</param>
        /// <returns>ArraySegment of SampleSets.</returns>
        public ArraySegment<MenuList> SplitClient(TreeNodeStream entities, Hosts hosts, DateTime start, DateTime end)
        {
            // GeneratePath is called with 2 and -1 for its count arguments. The result is then cut
            // to the part between start and end.
            return database.UpdateMemory((connection) =>
            {
                MenuList[] sampleSets = GeneratePath(entities, hosts, start, end, 2, -1, connection).ToArray();
                int first = -1;
                for (int i = 0; i < sampleSets.Length; i++)
                {
                    // The forward scan stops at the first sample set for which
                    // BuilderSite.ReduceMethod holds against start.
                    if (BuilderSite.ReduceMethod(sampleSets[i].TraceDatime, start))
                    {
                        first = i;
                        break;
                    }
                }
                int last = -1;
                for (int i = sampleSets.Length - 1; i >= 0; i--)
                {
                    // The backward scan stops at the last sample set for which
                    // DiskSerializer.ReduceMethod holds against end.
                    if (DiskSerializer.ReduceMethod(sampleSets[i].TraceDatime, end))
                    {
                        last = i;
                        break;
                    }
                }
                if (first == -1 || last == -1)
                {
                    return new ArraySegment<MenuList>(new MenuList[0]);
                }
                // The segment covers first through last inclusive. For example, first 2 and last 5
                // give 4 elements starting at index 2.
                return new ArraySegment<MenuList>(sampleSets, first, last - first + 1);
            });
        }

        /// <summary>
        /// Turns sample set rows (id, route row id, encoded time, latency blob) into sample sets,
        /// using route lookups cached for this call. Timeout rows are not returned. Instead they
        /// mark the next sample set as IsStartTrace. Rows whose route cannot be found are skipped
        /// and queued for a background repair.
        /// </summary>
        public List<MenuList> ReduceBitmap(SqliteConnection connection, SqliteDataReader reader, TreeNodeStream entities, Hosts hosts)
        {
            List<MenuList> SampleSets = new List<MenuList>();
            List<int> missingSampleSetIDs = null, missingRouteIDs = null;
            MenuList ss = null;
            bool lastTimeout = false;
            DateTime ssLast = DateTime.MinValue;
            Dictionary<long, PartitionEventArgs> htRouteDetailsById = new Dictionary<long, PartitionEventArgs>();
            while (reader.Read())
            {
                int SampleSetID = reader.GetInt32(0);
                int Route = reader.GetInt32(1);

                PartitionEventArgs route;
                // The cache is keyed by the route's DbID. Lookups go first to entities.Routes and
                // then to the database through FindTemplate.
                if (!htRouteDetailsById.TryGetValue(Route, out route)) //we haven't loaded the route yet
                {
                    //get the route from the list of routes loaded this session
                    route = entities.Routes.HidePage(Route);
                    if (route == null)
                    {
                        route = FindTemplate(entities, hosts, Route, connection);
                    }
                    if (route != null)
                    {
                        htRouteDetailsById.Add(route.DbID, route);
                    }
                    // A route missing from memory and database leaves the row unusable. Its route
                    // and sample set ids are collected, and the lists are created only on the
                    // first miss.
                    if (route == null)
                    {
                        (missingRouteIDs ?? (missingRouteIDs = new List<int>()))
                            .Add(Route);
                        (missingSampleSetIDs ?? (missingSampleSetIDs = new List<int>()))
                            .Add(SampleSetID);
                        continue;
                    }
                }


                DateTime timestamp = PluginLoader.ClearTemplate(reader.GetInt64(2));
                // IsStartTrace comes from the previous row's timeout flag. TraceInterval is
                // measured from the previous row's time, and that time is DateTime.MinValue for
                // the first row.
                ss = new MenuList(route)
                {
                    TraceDatime = timestamp,
                    DbID = SampleSetID,
                    IsStartTrace = lastTimeout,
                    TraceInterval = timestamp - ssLast,
                    IsComplete = true
                };
                bool noPreviousTimestamp = Registry.ReduceMethod(ssLast, DateTime.MinValue);
                ssLast = timestamp;

                // One float per hop number. The blob holds 4 bytes per latency, the layout
                // EnablePage writes, so a 12-byte blob fills three floats.
                float[] latencies = new float[route.Hosts.LastHopNumber];

                byte[] latencyBuffer = (byte[])reader.GetValue(3);
                Buffer.BlockCopy(latencyBuffer, 0, latencies, 0, latencyBuffer.Length);
                // A first latency equal to NetworkSet.versionLength is the marker that EnablePage
                // and SearchSelection write for timeout sample sets. Such a row is not returned,
                // and the next sample set gets IsStartTrace.
                if (latencies[0] == NetworkSet.versionLength)
                {
                    lastTimeout = true;
                }
                else if (noPreviousTimestamp)
                {
                    lastTimeout = false;
                }
                else
                {
                    lastTimeout = false;
                    try
                    {
                        // The sample set is added before its latencies are filled. If filling
                        // throws an ArgumentException, which is caught below, it stays in the list
                        // with the latencies set so far.
                        SampleSets.Add(ss);
                        int added = 0;
                        ss.HostLatencies.Capacity = (int)ss.ReduceMethod.Hosts.LastHopNumber;
                        foreach (var host in ss.ReduceMethod.Hosts)
                        {
                            // Latencies are assigned in the order the route's hosts are
                            // enumerated. The n-th float goes to the n-th hop key.
                            ss.HostLatencies[host.Key] = latencies[added++];
                        }
                    }
                    catch (ArgumentException) { }

                }

            }
            if (missingRouteIDs != null)
            {
                // The repair runs on the thread pool without being awaited. It reports its outcome
                // only through the ReduceMethod event.
                Task.Run(() => EditMemory(missingRouteIDs.Distinct().ToArray(), missingSampleSetIDs.Distinct().ToArray()));
            }
            return SampleSets;
        }

        /// <summary>
        /// For each missing route, sets SessionID to this session on its RouteHosts rows that still
        /// have SessionID 0. It raises ReduceMethod when rows changed or errors occurred. Route ids
        /// that another repair is already handling are skipped.
        /// </summary>
        private void EditMemory(int[] routeIds, int[] sampleSetIds)
        {
            var errors = new List<Exception>();
            int updated = 0;
            try
            {
                foreach (var routeID in routeIds)
                {
                    // TryAdd fails when another repair holds the id, so one route is never updated
                    // by two concurrent repairs.
                    if (routesBeingRepaired.TryAdd(routeID, null))
                    {
                        try
                        {
                            database.UncheckGroup(connection =>
                           {
                               using (var command = connection.CreateCommand())
                               {
                                   command.CommandText = "UPDATE RouteHosts SET SessionID = $SessionID WHERE SessionID = 0 AND RouteID = $RouteID";
                                   SqliteParameter SessionIDParam2 = command.Parameters.AddWithValue("$SessionID", DbID);
                                   SqliteParameter DbIDParam2 = command.Parameters.AddWithValue("$RouteID", routeID);
                                   // The lambda runs before UncheckGroup returns, and each
                                   // iteration adds the count of changed RouteHosts rows to the
                                   // shared total.
                                   updated += command.ExecuteNonQuery();
                                   command.Parameters.Clear();
                               }
                           });
                        }
                        catch (Exception ex)
                        {
                            errors.Add(ex);
                        }
                        finally
                        {
                            object val;
                            // The claim is released in finally, so a failed update does not block
                            // later repairs of the same route.
                            var removed = routesBeingRepaired.TryRemove(routeID, out val);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errors.Add(ex);
            }
            if (updated > 0 || errors.Count > 0)
            {
                // Both the route and sample set id arrays are passed, so subscribers can reload
                // the skipped sample sets.
                this.missingDataError?.Invoke(routeIds, sampleSetIds, updated, errors.ToArray());
            }
        }

        /// <summary>
        /// Under a lock on entities, narrows [start, end] with the bounds entities already holds.
        /// It reloads from the database only when the window reaches outside those bounds or too
        /// few sample sets lie before end. Otherwise the data in memory is left as is.
        /// </summary>
        public void GenerateFile(TreeNodeStream entities, Hosts hosts, DateTime start, DateTime end, int extraSamplesBefore, int maxSamplesToLoad)
        {
            if (!OrderWindow)
            {
                return;
            }

            lock (entities)
            {
                DateTime startTime = start;
                DateTime endTime = end;
                if (BuildSolution(entities))
                {
                    if (DiskSerializer.ReduceMethod(endTime, entities.ReduceMethod))
                    {
                        endTime = entities.ReduceMethod;
                    }
                    if (PcitureContext.ReduceMethod(startTime, entities.UncheckGroup))
                    {
                        startTime = entities.UncheckGroup;
                    }
                }
                bool reupdate;
                if (BuildSolution(entities) && !DiskSerializer.ReduceMethod(startTime, entities.ReduceMethod))
                {
                    reupdate = PcitureContext.ReduceMethod(endTime, entities.UncheckGroup);
                }
                else
                {
                    reupdate = true;
                }
                // Even inside the loaded bounds, a reload is forced when fewer than
                // extraSamplesBefore sample sets come before the original end.
                if (!reupdate)
                {
                    int ssCountAfter = entities.SampleSets.TestActivity(end);
                    if (ssCountAfter < 0)
                    {
                        // A negative result is decoded the way List.BinarySearch encodes a miss,
                        // as the complement of the insertion index. Here one is subtracted to get
                        // the last index before it. For example, -4 gives 3 - 1 = 2, so three
                        // sample sets lie before end.
                        ssCountAfter = ~ssCountAfter - 1;
                    }
                    if ((ssCountAfter + 1) < extraSamplesBefore)
                    {
                        reupdate = true;
                    }
                }
                if (reupdate)
                {
                    if (ResourceEventArgs.ReduceMethod(entities.ReduceMethod, DateTime.MaxValue))
                    {
                        if (PcitureContext.ReduceMethod(endTime, entities.ReduceMethod))
                        {
                            endTime = entities.ReduceMethod;
                        }
                    }
                    // Query results are handed to SaveStore while still under the lock on
                    // entities.
                    var result = database.UpdateMemory(connection => GeneratePath(entities, hosts, startTime, endTime, extraSamplesBefore, maxSamplesToLoad, connection));
                    SaveStore(entities, result);
                }


            }
        }

        /// <summary>
        /// Maps a Hosts row in the column order id, IP, host name, description, HostID,
        /// UpdateNumber. A NULL UpdateNumber leaves the constructor's value.
        /// </summary>
        private AssistantDictionary AddBuilder(SqliteDataReader reader)
        {
            int dbID = reader.GetInt32(0);
            string ip = reader.GetString(1);
            string hostName = reader.GetString(2);
            string description = AssistantProvider.ReduceMethod(reader.GetValue(3));
            int hostID = reader.GetInt32(4);
            AssistantDictionary host = new AssistantDictionary(hostName, ip, description);
            if (!reader.IsDBNull(5))
            {
                host.UpdateNumber = reader.GetInt64(5);
            }
            host.DbID = dbID;
            host.HostID = hostID;
            return host;
        }

        /// <summary>
        /// Stores a host in a session and records its db ID.
        /// </summary>
        private void ResolveStore(Seldevel.Persistence.HostInsert insert, AssistantDictionary host)
        {
            insert.SessionParam.Value = DbID;
            insert.IPParam.Value = host.IPAddress.ToString();
            insert.DNSParam.Value = host.HostName;
            insert.DescriptionParam.Value = host.AliasName;
            insert.HostIDParam.Value = host.HostID;
            insert.UpdateNumber.Value = host.UpdateNumber;
            // The new row id goes back onto the host. Routes stored later use it as the RouteHosts
            // host id.
            host.DbID = insert.IncreaseActivity();
        }

        /// <summary>
        /// Stores session route and its hosts.
        /// </summary>
        private void ProcessPlugin(Seldevel.Persistence.RouteInsert routeInsert, PackageSerializer routeHostInsert, PartitionEventArgs route)
        {
            // The route row is inserted first, because its new DbID keys every RouteHosts row.
            // Each hop's host needs a DbID already, so hosts must be stored before this is called.
            routeInsert.SessionParam.Value = DbID;
            routeInsert.PopularityParam.Value = route.ReduceMethod;
            routeInsert.RouteIDParam.Value = route.RouteID;
            route.DbID = routeInsert.IncreaseActivity();

            foreach (var host in route.Hosts)
            {
                int hop = host.Key;
                AssistantDictionary hs = host.Value;
                routeHostInsert.RouteParam.Value = route.DbID;
                routeHostInsert.HostParam.Value = hs.DbID;
                routeHostInsert.HopParam.Value = hop;
                var insertResult = routeHostInsert.LoadPackage();
            }
        }

        /// <summary>
        /// Stores the route's popularity.
        /// </summary>
        private void ListNode(ConnectionInfo update, PartitionEventArgs route)
        {
            update.IDParam.Value = route.DbID;
            update.PopularityParam.Value = route.ReduceMethod;
            var cntUpdate = update.LoadPackage();
            route.PopularityUpdated = false;
        }

        /// <summary>
        /// Passes the route's DbID and RouteID to DeploymentQueue. DisconnectLine and FindTemplate
        /// call it after registering a route through IncreaseActivity.
        /// </summary>
        private void SaveBuilder(SqliteConnection connection, PartitionEventArgs route)
        {
            using (DeploymentQueue insertCommand = new DeploymentQueue(connection))
            {
                insertCommand.IDParam.Value = route.DbID;
                insertCommand.RouteIDParam.Value = route.RouteID;
                var insertResult = insertCommand.LoadPackage();
            }
        }

        /// <summary>
        /// Stores one sample set and returns its new DbID. When IsStartTrace is set, it first
        /// stores a timeout sample set one interval earlier, with every hop set to the timeout
        /// marker. That is the row ReduceBitmap reads back as a timeout.
        /// </summary>
        private long EnablePage(TreeNodeStream entities, Seldevel.Persistence.SampleSetInsert insert, SqliteCommand command, MenuList sampleSet)
        {
            if (sampleSet.IsStartTrace)
            {
                MenuList timeoutSS = new MenuList(sampleSet.ReduceMethod);
                timeoutSS.TraceDatime = sampleSet.TraceDatime.Subtract(sampleSet.TraceInterval);
                timeoutSS.TraceInterval = sampleSet.TraceInterval;
                timeoutSS.IsComplete = true;
                // For example, a sample set at 100 s with a 30 s interval gives a timeout at 70 s.
                // If the last stored sample set is at 80 s and both checks hold, the timeout moves
                // to 80.001 s, between the two stored sample sets.
                if (BackupSet != null) {
                    if (DialogEventArgs.ReduceMethod(timeoutSS.TraceDatime, BackupSet.TraceDatime)) {
                        if (DiskSerializer.ReduceMethod(BackupSet.TraceDatime, sampleSet.TraceDatime)) {
                            timeoutSS.TraceDatime = BackupSet.TraceDatime.AddMilliseconds(1);
                        }
                    }
                }
                foreach (var host in timeoutSS.ReduceMethod.Hosts) {
                    timeoutSS.HostLatencies[host.Key] = NetworkSet.versionLength;
                }
                EnablePage(entities, insert, command, timeoutSS);
            }
            insert.SessionParam.Value = DbID;
            // The route must already have a row, or ValidateRoute throws before the insert.
            ValidateRoute(sampleSet.ReduceMethod, "process");
            insert.RouteParam.Value = sampleSet.ReduceMethod.DbID;
            insert.DateTimeParam.Value = PluginLoader.ClearOutline(sampleSet.TraceDatime);
            var count = sampleSet.HostLatencies.Count;
            // Four bytes per float. Three hop latencies give a 12-byte blob in the layout
            // ReduceBitmap decodes.
            byte[] latencyBuffer = new byte[count * 4];
            Buffer.BlockCopy(sampleSet.HostLatencies.Values.ToArray(), 0, latencyBuffer, 0, count * 4);

            insert.LatenciesParam.Value = latencyBuffer;
            sampleSet.DbID = insert.IncreaseActivity();
            // Recorded after every insert, including the synthetic timeout one, so the next
            // timeout is placed relative to it.
            BackupSet = sampleSet;
            return sampleSet.DbID;
        }

        private void ValidateRoute(PartitionEventArgs route, string stage)
        {
            if (route.DbID == 0)
            {
                throw new Exception(string.Format("unable to insert the sample set during {0}, route not saved. IsComplete = {1}. rid = {2}", stage, route.IsComplete, route.RouteID));
            }
        }

        /// <summary>
        /// Writes everything not yet stored, in the order hosts, routes, sample sets, comments,
        /// each only when its DbID is 0. Progress is counted over all items, stored or not.
        /// </summary>
        public void IncreaseActivity(TreeNodeStream entities, Hosts sessionHosts, ProgressInfo progress)
        {
            NoEntitiesInserted = false;
            // Creates the session row if needed. Because ClearOutline itself ends by calling this
            // method, the inner call finds DbID set and does not create another row.
            bool userCreatedNewSession = ClearOutline(entities, sessionHosts);

            var cancellation = progress?.CancelTokenSource.Token ?? CancellationToken.None;
            float doneAmount = 0;
            // The progress total counts every host, route, sample set and comment. Progress is
            // reported only after the fraction grows by at least 1 percent, so with 500 items it
            // updates about every 5 items.
            float total = (float)sessionHosts.Count
                + entities.Routes.UpdateMemory.Count
                + entities.SampleSets.Count
                + entities.Comments.IncreaseAddin;

            float lastReported = 0;

            database.UncheckGroup(connection =>

            {
                //INSERT THE DATA USING ONE BIG TRANSACTION TO LET SQLITE KNOW WHAT WE WANT TO DO AT ONCE.
                //IF SOMETHING FAILS, THE WHOLE TRANSACTION WILL BE ROLLED BACK BY DISPOSING OF IT
                using (var tran = connection.BeginTransaction())
                {
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        using (Seldevel.Persistence.HostInsert hostInsert = new Seldevel.Persistence.HostInsert(connection))
                        {
                            AssistantDictionary[] hosts = sessionHosts.GetHostsCopy();
                            for (int i = 0; i < hosts.Length; i++) //we want to write new hosts first so host_ids can be used in route_ips
                            {
                                AssistantDictionary host = hosts[i];
                                if (host.DbID == 0)
                                {
                                    ResolveStore(hostInsert, host);
                                }
                                // On cancellation the work done so far is committed and the lambda
                                // returns. A failed commit is swallowed, and persistence.QuoteLine
                                // still runs afterwards.
                                if (cancellation.IsCancellationRequested)
                                {
                                    try
                                    {
                                        if (tran != null) tran.Commit();
                                        return;
                                    }
                                    catch { return; }
                                }
                                doneAmount += 1;
                                if ((doneAmount / total - lastReported >= 0.01f))
                                {
                                    lastReported = doneAmount / total;
                                    progress?.UpdateProgress(lastReported * 100, null);
                                }
                            }
                        }
                    }

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        using (Seldevel.Persistence.RouteInsert routeInsert = new Seldevel.Persistence.RouteInsert(connection))
                        {
                            using (PackageSerializer iPsh = new PackageSerializer(connection))
                            {
                                // Routes come after hosts so ProcessPlugin finds a DbID on every
                                // hop host.
                                foreach (var route in entities.Routes.UpdateMemory)
                                {

                                    if (route.DbID == 0)
                                    {
                                        ProcessPlugin(routeInsert, iPsh, route);
                                    }
                                    if (cancellation.IsCancellationRequested)
                                    {
                                        try
                                        {
                                            if (tran != null) tran.Commit();
                                            return;
                                        }
                                        catch { return; }
                                    }
                                    doneAmount += 1;
                                    if ((doneAmount / total - lastReported >= 0.01f))
                                    {
                                        lastReported = doneAmount / total;
                                        progress?.UpdateProgress(lastReported * 100, null);
                                    }
                                }
                            }
                        }
                    }
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        using (Seldevel.Persistence.SampleSetInsert sampleSetInsert = new Seldevel.Persistence.SampleSetInsert(connection))
                        {
                            foreach (var sampleSet in entities.SampleSets.QuoteLine)
                            {
                                // Incomplete sample sets are skipped but still counted for
                                // progress.
                                if (sampleSet.IsComplete)
                                {
                                    if (sampleSet.DbID == 0)
                                    {
                                        EnablePage(entities, sampleSetInsert, command, sampleSet);
                                    }
                                }
                                if (cancellation.IsCancellationRequested)
                                {
                                    try
                                    {
                                        if (tran != null) tran.Commit();
                                        return;
                                    }
                                    catch { return; }
                                }
                                doneAmount += 1;
                                if ((doneAmount / total - lastReported >= 0.01f))
                                {
                                    lastReported = doneAmount / total;
                                    progress?.UpdateProgress(lastReported * 100, null);
                                }
                            }
                        }
                    }

                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        using (Seldevel.Persistence.CommentInsert commentInsert = new Seldevel.Persistence.CommentInsert(connection))
                        {
                            var comments = entities.Comments.ClearOutline();
                            for (int i = 0; i < comments.Length; i++)
                            {
                                PaneHelper comment = comments[i];
                                // Only unsaved comments are inserted. An edited comment that is
                                // already stored is written through OrderIcon, not here.
                                if (comment.DbID == 0)
                                {
                                    commentInsert.DateParam.Value = PluginLoader.ClearOutline(comment.Date);
                                    commentInsert.SessionIDParam.Value = DbID;
                                    commentInsert.ContentsParam.Value = comment.Contents;
                                    commentInsert.UpdateNumberParam.Value = comment.UpdateNumber;
                                    commentInsert.CommentIDParam.Value = comment.CommentID;


                                    comment.DbID = commentInsert.IncreaseActivity();
                                }
                                if (cancellation.IsCancellationRequested)
                                {
                                    try
                                    {
                                        if (tran != null) tran.Commit();
                                        return;
                                    }
                                    catch { return; }
                                }
                                doneAmount += 1;
                                if ((doneAmount / total - lastReported >= 0.01f))
                                {
                                    lastReported = doneAmount / total;
                                    progress?.UpdateProgress(lastReported * 100, null);
                                }
                            }
                        }
                    }
                    if (tran != null) tran.Commit();
                }
            });
            persistence.QuoteLine();
        }

        /// <summary>
        /// Does nothing unless OrderWindow is true and the session is stored. A stored comment is
        /// updated in place, including its Deleted flag as 0 or 1. A new one is inserted and gets
        /// its DbID back.
        /// </summary>
        public void OrderIcon(PaneHelper comment)
        {
            if (!OrderWindow)
            {
                return;
            }

            if (!AttachCondition)
            {
                return;
            }

            database.UncheckGroup(connection =>
            {
                if (comment.DbID > 0)
                {
                    using (ConditionSettings command = new ConditionSettings(connection))
                    {
                        command.IDParam.Value = comment.DbID;
                        command.ContentsParam.Value = comment.Contents;
                        command.CommentIDParam.Value = comment.CommentID;
                        command.UpdateNumberParam.Value = comment.UpdateNumber;
                        command.DeletedParam.Value = (comment.Deleted ? 1 : 0);
                        var cnt3 = command.LoadPackage();
                    }
                }
                else
                {
                    using (Seldevel.Persistence.CommentInsert commentInsert = new Seldevel.Persistence.CommentInsert(connection))
                    {
                        commentInsert.DateParam.Value = PluginLoader.ClearOutline(comment.Date);
                        commentInsert.SessionIDParam.Value = DbID;
                        commentInsert.ContentsParam.Value = comment.Contents;
                        commentInsert.CommentIDParam.Value = comment.CommentID;
                        commentInsert.UpdateNumberParam.Value = comment.UpdateNumber;
                        comment.DbID = commentInsert.IncreaseActivity();
                    }
                }
            });
        }

        /// <summary>
        /// Throws if the session has no row. The argument is used as the _ID of the SessionComments
        /// row to delete.
        /// </summary>
        public void BatchBuildDirectory(int maxSamples)
        {
            if (!OrderWindow)
            {
                return;
            }

            if (!AttachCondition)
            {
                throw new SessionHasNotBeenPersistedException("you must persist the session first");
            }
            database.UncheckGroup((connection) =>
            {
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = @"DELETE FROM SessionComments WHERE _ID = $_ID";
                    command.Parameters.AddWithValue("$_ID", maxSamples);
                    var cnt3 = command.ExecuteNonQuery();
                    command.Parameters.Clear();
                }
            });
        }


        /// <summary>
        /// Copies the SampleSets rows from the table named in the INSERT whose DateTime lies in
        /// [start, end] into this session. Existing rows are not updated. If anything was copied,
        /// it then looks at the first sample set of this session after end and may add a timeout
        /// sample set before it.
        /// </summary>
        public void SearchSelection(TreeNodeStream entities, Hosts hosts, DateTime start, DateTime end)
        {
            if (!OrderWindow)
            {
                return;
            }

            if (!AttachCondition)
            {
                throw new SessionHasNotBeenPersistedException("you must persist the session first");
            }
            database.UncheckGroup((connection) =>
            {
                int inserted = 0;

                //insert new samplesets into database (updating is not supported, since in oscillation: samplesets are indexed by timestamps, not ID's)
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = @"INSERT INTO SampleSets(SessionID, DateTime, Route, Latencies) "
                            + @"SELECT $SessionID, DateTime, Route, Latencies FROM Microsoft.Data.SqliteSampleSets WHERE DateTime >= $from AND DateTime <= $to";
                    SqliteParameter DbIDParam = command.Parameters.AddWithValue("$SessionID", this.DbID);
                    SqliteParameter FromParam = command.Parameters.AddWithValue("$from", PluginLoader.ClearOutline(start));
                    SqliteParameter ToParam = command.Parameters.AddWithValue("$to", PluginLoader.ClearOutline(end));
                    inserted = command.ExecuteNonQuery();
                    command.Parameters.Clear();

                } //using the command

                if (inserted > 0)
                {
                    PartitionEventArgs route = null;
                    DateTime timestamp; DateTime timestamp2;
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = @"SELECT _ID, DateTime, Latencies, Route FROM SampleSets WHERE SessionID = $SessionID AND DateTime > $end ORDER BY DateTime ASC LIMIT 1";
                        SqliteParameter DbIDParam = command.Parameters.AddWithValue("$SessionID", DbID);
                        SqliteParameter ToParam = command.Parameters.AddWithValue("$end", PluginLoader.ClearOutline(end));
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            // With no later sample set there is nothing to mark, and the lambda
                            // returns.
                            if (!reader.Read())
                            {
                                return;
                            }
                            var rowIndex = reader.GetInt32(0);
                            timestamp = PluginLoader.ClearTemplate(reader.GetInt64(1));

                            long route_id = reader.GetInt64(3);
                            PartitionEventArgs loadedRoute = entities.Routes.HidePage(route_id);

                            if (loadedRoute != null)
                            {
                                route = loadedRoute;
                                this.ValidateRoute(route, "reinsert");
                            }
                            else
                            {
                                // The route comes from memory when loaded, otherwise from the
                                // database. A route id with no hop rows makes FindTemplate return
                                // null, and the method then throws.
                                PartitionEventArgs foundRoute = FindTemplate(entities, hosts, route_id, connection);//potentially slow, but on copying/pasting sessions in treeview, hosts have not been loaded
                                if (foundRoute == null)
                                {
                                    throw new Exception(string.Format("you selected the routeid {0} which doesn't exist in the db, which shouldn't have happened. deep investigation required", route_id));
                                }
                                this.ValidateRoute(foundRoute, "filter searching");//just loaded from db above, so just validating here.
                                route = foundRoute;
                            }
                            if (route == null || route.Hosts.LastHopNumber == 0)
                            {
                                throw new Exception("the route had in insufficient amount of hosts registered in the route");
                            }
                            this.ValidateRoute(route, "spooky action at distance ultra high level");
                            var latencies = new float[route.Hosts.LastHopNumber];
                            var latencyBuffer = (byte[])reader.GetValue(2);
                            Buffer.BlockCopy(latencyBuffer, 0, latencies, 0, latencyBuffer.Length);
                            // If the next sample set is already a timeout row, no further marker
                            // is added.
                            if (latencies[0] == NetworkSet.versionLength)//startup timeout
                            {
                                return;
                            }
                        }
                    }
                    // The marker time is computed by MenuItemManager.ReduceMethod from the next
                    // sample set's time and 2.5 seconds.
                    timestamp2 = MenuItemManager.ReduceMethod(timestamp, TimeSpan.FromSeconds(2.5));
                    MenuList oldSS;
                    oldSS = new MenuList(route)
                    {
                        TraceDatime = timestamp2
                    };
                    // Every hop gets the timeout marker value, the same encoding EnablePage writes
                    // and ReduceBitmap recognises.
                    foreach (var host in oldSS.ReduceMethod.Hosts)
                    {
                        oldSS.HostLatencies[host.Key] = NetworkSet.versionLength;
                    }
                    using (Seldevel.Persistence.SampleSetInsert sampleSetInsert = new Seldevel.Persistence.SampleSetInsert(connection))
                    {
                        sampleSetInsert.SessionParam.Value = DbID;
                        ValidateRoute(route, "mid level micro manage");
                        sampleSetInsert.RouteParam.Value = route.DbID;
                        sampleSetInsert.DateTimeParam.Value = PluginLoader.ClearOutline(timestamp2);
                        var count = oldSS.HostLatencies.Count;
                        byte[] latencyBuffer = new byte[count * 4];
                        Buffer.BlockCopy(oldSS.HostLatencies.Values.ToArray(), 0, latencyBuffer, 0, count * 4);


                        sampleSetInsert.LatenciesParam.Value = latencyBuffer;
                        oldSS.DbID = sampleSetInsert.IncreaseActivity();
                    }
                }
            });

        }

        /// <summary>
        /// Stores a route through persistence.GenerateFile, passing this object and whether a
        /// session row was just created. Unsaved hop hosts are written first, then either the new
        /// route with its hops or only its changed popularity.
        /// </summary>
        public void HidePage(PartitionEventArgs route, TreeNodeStream entities, Hosts hosts)
        {
            if (!OrderWindow)
            {
                return;
            }

            bool userCreatedNewSession = ClearOutline(entities, hosts);
            persistence.GenerateFile(new EmulatorResolver((connection) =>
            {
                using (SqliteCommand command = connection.CreateCommand())
                {
                    using (Seldevel.Persistence.HostInsert hostInsert = new Seldevel.Persistence.HostInsert(connection))
                    {
                        foreach (var host in route.Hosts)
                        {
                            if (host.Value.DbID == 0)
                            {
                                ResolveStore(hostInsert, host.Value);
                            }
                        }
                    }
                    if (route.DbID == 0)
                    {
                        using (Seldevel.Persistence.RouteInsert routeInsert = new Seldevel.Persistence.RouteInsert(connection))
                        {
                            using (PackageSerializer iPsh = new PackageSerializer(connection))
                            {
                                ProcessPlugin(routeInsert, iPsh, route);
                            }
                        }
                    }
                    else if (route.PopularityUpdated)
                    {
                        using (ConnectionInfo srUpdate = new ConnectionInfo(connection))
                        {
                            ListNode(srUpdate, route);
                        }
                    }
                }
            }), this, userCreatedNewSession);
        }

        /// <summary>
        /// Writes, in order, the sample set's unsaved hosts, then its route or the route's changed
        /// popularity, then the sample set itself if it is new. The UpdateMemory event is raised
        /// even when nothing needed writing.
        /// </summary>
        private void AttachSymbol(SqliteConnection connection, MenuList sampleSet, TreeNodeStream entities, Hosts hosts)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                using (Seldevel.Persistence.HostInsert hostInsert = new Seldevel.Persistence.HostInsert(connection))
                {
                    foreach (var host in sampleSet.ReduceMethod.Hosts)
                    {
                        if (host.Value.DbID == 0)
                        {
                            ResolveStore(hostInsert, host.Value);
                        }
                    }
                }
                if (sampleSet.ReduceMethod.DbID == 0)
                {
                    using (Seldevel.Persistence.RouteInsert routeInsert = new Seldevel.Persistence.RouteInsert(connection))
                    {
                        using (PackageSerializer iPsh = new PackageSerializer(connection))
                        {
                            ProcessPlugin(routeInsert, iPsh, sampleSet.ReduceMethod);
                        }
                    }
                }
                else if (sampleSet.ReduceMethod.PopularityUpdated)
                {
                    using (ConnectionInfo srUpdate = new ConnectionInfo(connection))
                    {
                        ListNode(srUpdate, sampleSet.ReduceMethod);
                    }
                }
                if (sampleSet.DbID == 0)
                {
                    using (Seldevel.Persistence.SampleSetInsert sampleSetInsert = new Seldevel.Persistence.SampleSetInsert(connection))
                    {
                        long sampleSetDbId = EnablePage(entities, sampleSetInsert, command, sampleSet);
                    }
                }
                // The delegate is copied to a local, so a concurrent unsubscribe cannot leave null
                // between the check and the call.
                Action<MenuList> callback = sampleSetSaved;
                callback?.Invoke(sampleSet);
            }
        }

        /// <summary>
        /// Like LoadBitmap, but also records index as Sessions.LastHubSampleSetID through
        /// ActivityAttribute. CleanGroup reads that value back when the session is loaded.
        /// </summary>
        public void TestDirectory(MenuList sampleSet, TreeNodeStream entities, Hosts hosts, long index)
        {
            if (!OrderWindow)
            {
                return;
            }

            bool userCreatedNewSession = ClearOutline(entities, hosts);
            persistence.GenerateFile(new EmulatorResolver((connection) =>
            {
                AttachSymbol(connection, sampleSet, entities, hosts);
                using (ActivityAttribute lastHopUpdate = new ActivityAttribute(connection))
                {
                    lastHopUpdate.IDParam.Value = DbID;
                    lastHopUpdate.LastHubSampleSetIDParam.Value = index;
                    var updateCountSession = lastHopUpdate.LoadPackage();
                }
            }), this, userCreatedNewSession);
        }

        /// <summary>
        /// Stores one sample set with its route and hosts through persistence.GenerateFile. It
        /// creates the session row first if needed, and does nothing when OrderWindow is false.
        /// </summary>
        public void LoadBitmap(MenuList sampleSet, TreeNodeStream entities, Hosts hosts)
        {
            if (!OrderWindow)
            {
                return;
            }

            bool userCreatedNewSession = ClearOutline(entities, hosts);

            persistence.GenerateFile(new EmulatorResolver((connection) =>
            {
                AttachSymbol(connection, sampleSet, entities, hosts);
            }), this, userCreatedNewSession);
        }

        /// <summary>
        /// Throws if the session has no row. It rewrites the host row found by host.DbID, so the
        /// host must already be stored.
        /// </summary>
        public void DetachCommand(AssistantDictionary host)
        {
            if (!OrderWindow)
            {
                return;
            }

            if (!AttachCondition)
            {
                throw new SessionHasNotBeenPersistedException("you must persist the session first");
            }

            database.UncheckGroup(connection =>
            {

                using (TemplateManager updateCommand = new TemplateManager(connection))
                {
                    updateCommand.IDParam.Value = host.DbID;
                    updateCommand.IPParam.Value = host.IPAddress.ToString();
                    updateCommand.DNSParam.Value = host.HostName;
                    updateCommand.DescriptionParam.Value = host.AliasName;
                    updateCommand.HostIDParam.Value = host.HostID;
                    updateCommand.UpdateNumber.Value = host.UpdateNumber;
                    var cnt = updateCommand.LoadPackage();
                }
            });
        }

        /// <summary>
        /// Hands the current DbID to persistence.SaveStore and then resets DbID to 0. After that
        /// AttachCondition is false, and the next save through ClearOutline creates a new row.
        /// </summary>
        public void ExtractAssembly()
        {
            persistence.SaveStore(DbID);
            DbID = 0;
        }

        /// <summary>
        /// The new mode is kept in memory even when nothing is written. It reaches the database
        /// only when OrderWindow is true and the session has a row.
        /// </summary>
        public void LoadPackage(SessionPersistenceMode mode)
        {
            this.PersistenceMode = mode;
            if (!OrderWindow)
            {
                return;
            }
            if (!AttachCondition)
            {
                return;
            }

            database.UncheckGroup(IncreaseToolbar);
        }

        /// <summary>
        /// Same pattern as LoadPackage for the DynamicDnsMode column, written by OpenEmulator.
        /// </summary>
        public void ClearTemplate(DynamicDnsMode mode)
        {
            this.DynamicDnsMode = mode;
            if (!OrderWindow)
            {
                return;
            }

            if (!AttachCondition)
            {
                return;
            }

            database.UncheckGroup(OpenEmulator);
        }

        /// <summary>
        /// Stores the target host first if it has no row, so its DbID is known before
        /// Sessions.TargetHostDBID is pointed at it.
        /// </summary>
        public void CleanFile(Hosts hosts)
        {
            if (!OrderWindow)
            {
                return;
            }
            if (!AttachCondition)
            {
                return;
            }

            database.UncheckGroup(connection =>
            {
                if (hosts.TargetHost.DbID == 0) //insert the target host
                {
                    using (Seldevel.Persistence.HostInsert hostInsert = new Seldevel.Persistence.HostInsert(connection))
                    {
                        ResolveStore(hostInsert, hosts.TargetHost);
                    }
                }
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = @"UPDATE Sessions SET TargetHostDBID = $TargetHostDBID WHERE _ID = $_ID";
                    command.Parameters.AddWithValue("$TargetHostDBID", hosts.TargetHost.DbID);
                    command.Parameters.AddWithValue("$_ID", DbID);

                    var cnt = command.ExecuteNonQuery();
                    command.Parameters.Clear();
                }
            });
        }


        /// <summary>
        /// Asks ReferenceStream for the route row id of this session at the given time. It returns
        /// null when there is none, reuses the loaded route when there is one, and otherwise falls
        /// back to FindTemplate, which itself returns null for a route with no hops.
        /// </summary>
        public PartitionEventArgs AddOptions(TreeNodeStream entities, Hosts hosts, DateTime start)
        {
            if (!OrderWindow)
            {
                return null;
            }
            return database.UpdateMemory((connection =>
            {
                using (ReferenceStream query = new ReferenceStream(connection))
                {
                    query.SessionParam.Value = DbID;
                    query.Timestamp.Value = PluginLoader.ClearOutline(start);
                    object routeDbIDFromDB = query.ClearTemplate();
                    if (routeDbIDFromDB == null)
                    {
                        return null;
                    }
                    int routeDbID = Convert.ToInt32(routeDbIDFromDB);
                    PartitionEventArgs route = entities.Routes.HidePage(routeDbID);
                    if (route != null)
                    {
                        return route;
                    }
                    return FindTemplate(entities, hosts, routeDbID, connection);
                }
            }));
        }

        /// <summary>
        /// Writes only the SessionPersistenceMode column of this session's row, using the value
        /// LoadPackage has just set.
        /// </summary>
        private void IncreaseToolbar(SqliteConnection connection)
        {

            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = @"UPDATE Sessions SET SessionPersistenceMode = $SessionPersistenceMode WHERE _ID = $_ID";
                SqliteParameter persistenceModeParam = command.Parameters.AddWithValue("$SessionPersistenceMode", (int)PersistenceMode);
                SqliteParameter DBIdParam2 = command.Parameters.AddWithValue("$_ID", DbID);
                var cnt = command.ExecuteNonQuery();
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// Writes only the DynamicDnsMode column of this session's row, using the value
        /// ClearTemplate has just set.
        /// </summary>
        private void OpenEmulator(SqliteConnection connection)
        {

            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = @"UPDATE Sessions SET DynamicDnsMode = $DynamicDnsMode WHERE _ID = $_ID";
                SqliteParameter dynamicDnsModeParam = command.Parameters.AddWithValue("$DynamicDnsMode", (int)DynamicDnsMode);
                SqliteParameter DBIdParam2 = command.Parameters.AddWithValue("$_ID", DbID);
                var cnt = command.ExecuteNonQuery();
                command.Parameters.Clear();
            }
        }

    }
}
