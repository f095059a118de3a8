using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Persistence;

using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace IxdaRex
{
    public partial class ActivityTree : ProjectQueue, IDisposable
    {
        /// <summary>
        /// Exception sink for the whole class, filled through the SplitSymbol event. Failing batch
        /// items, notification handlers, row mapping and the four storage error handlers all end up
        /// here; most call sites use ?. or a null check, so with no subscriber those errors are
        /// dropped.
        /// </summary>
        private Action<Exception> wrapperCount;

        /// <summary>
        /// Raised by the worker after a batch commits, once for each queued item flagged
        /// NewlyPersisted, with that item's session ID; handlers are added through SearchComponent.
        /// </summary>
        private ControlConverter sessionPersisted;
        /// <summary>
        /// Raised by UnregisterBitmap with the identifier whose rows it has just deleted; handlers
        /// are added through UnregisterDisk.
        /// </summary>
        private ControlConverter addressAvailable;

        /// <summary>
        /// Raised by ListPane with the full list of matching identifiers before any of them is
        /// removed; handlers are added through FreeNetwork.
        /// </summary>
        private DeviceLoader sessionsRemoving;

        /// <summary>
        /// Non-unique index definitions; the static constructor appends every entry of
        /// uniqueIndexes, so UnregisterMenu and upgrade step 12 build both kinds from this one
        /// list.
        /// </summary>
        private readonly static List<DialogCollection> indexes;
        /// <summary>
        /// Unique index definitions, built on their own by upgrade step 11 and, through indexes,
        /// also on a new database.
        /// </summary>
        private readonly static List<DialogCollection> uniqueIndexes;

        /// <summary>
        /// Maps each table name to its column definitions; OpenDisk joins each array with commas
        /// into one CREATE TABLE statement. After the static constructor it also holds every
        /// upgradeTableIndexes entry.
        /// </summary>
        private readonly static Dictionary<string, string[]> tableIndexes;
        /// <summary>
        /// Tables that older databases receive through upgrade step 9 instead of OpenDisk.
        /// </summary>
        private readonly static Dictionary<string, string[]> upgradeTableIndexes;
        /// <summary>
        /// Cancelled only by Dispose; the worker tests it after finishing each batch, not while it
        /// waits.
        /// </summary>
        private CancellationTokenSource cancellation = new CancellationTokenSource ();

        /// <summary>
        /// Optional callback run once on the worker thread, just before the batch loop starts.
        /// </summary>
        private Action onStarted;
        /// <summary>
        /// When false, ChangeRegistry returns without checkpointing; the worker reads it after
        /// every batch, so a change applies from the next batch on.
        /// </summary>
        private bool manualWalCheckpoints;
        /// <summary>
        /// Connection wrapper shared by the setup steps, the worker, every query method and the
        /// three storage objects created in GeneratePage.
        /// </summary>
        private BitmapInfo<SqliteConnection> database;

        /// <summary>
        /// Written by CleanMenuItem from any thread and drained only by the worker loop.
        /// </summary>
        private ConcurrentQueue<FileSerializer> pendingWork = new ConcurrentQueue<FileSerializer> ();
        /// <summary>
        /// Manual-reset signal for the worker. The worker resets it right after waking and before
        /// it drains the queue, so an item queued during the drain leaves it set and the next Wait
        /// returns at once instead of losing the wake-up.
        /// </summary>
        private ManualResetEventSlim workAvailable = new ManualResetEventSlim(false);

        /// <summary>
        /// Storage objects stay null until GeneratePage assigns them.
        /// </summary>
        private VectorScope alertConfigStorage;
        private DirectoryEditor squadStorage;
        private EmulatorTable aggregateSampleRequests;

        /// <summary>
        /// Highest schema version this code knows; UncheckStore upgrades older databases to it step
        /// by step and refuses a database whose stored version is higher.
        /// </summary>
        private const int SchemaVersion = 16;

        /// <summary>
        /// Builds the static schema definitions once per process; every table and column text comes
        /// from numbered MemoryTree.SplitSymbol lookups, so changing a number changes the schema
        /// itself.
        /// </summary>
        static ActivityTree()
        {
            // Each entry names a table and its indexed columns; UnregisterMenu derives the index
            // name from both, so two entries with the same table and columns resolve to the same
            // index and IF NOT EXISTS skips the second.
            indexes = new List<DialogCollection>
            {
                new DialogCollection { Table = MemoryTree.SplitSymbol(38918), Columns = { MemoryTree.SplitSymbol(38929) } },
                new DialogCollection { Table = MemoryTree.SplitSymbol(38944), Columns = { MemoryTree.SplitSymbol(38965) } },
                new DialogCollection { Table = MemoryTree.SplitSymbol(38976), Columns = { MemoryTree.SplitSymbol(38929), MemoryTree.SplitSymbol(38989) } },
                new DialogCollection { Table = MemoryTree.SplitSymbol(39010), Columns = { MemoryTree.SplitSymbol(38929), MemoryTree.SplitSymbol(39031) } }
            };

            // Unique = true makes the index builders emit CREATE UNIQUE INDEX, which fails on a
            // table that already holds duplicate values in those columns.
            uniqueIndexes = new List<DialogCollection>
            {
                new DialogCollection { Table = MemoryTree.SplitSymbol(39048), Columns = { MemoryTree.SplitSymbol(34122), MemoryTree.SplitSymbol(39093) }, Unique = true },
                new DialogCollection { Table = MemoryTree.SplitSymbol(39118), Columns = { MemoryTree.SplitSymbol(39157), MemoryTree.SplitSymbol(39204) }, Unique = true },
                new DialogCollection { Table = MemoryTree.SplitSymbol(39223), Columns = { MemoryTree.SplitSymbol(39262), MemoryTree.SplitSymbol(39303) }, Unique = true }
            };

            // Dictionary keys must differ: Add on a repeated table name would throw here and stop
            // the type from initialising at all.
            tableIndexes = new Dictionary<string, string[]>
            {
                {
                    MemoryTree.SplitSymbol(39320), new[]
                    {
                        MemoryTree.SplitSymbol(39337), MemoryTree.SplitSymbol(39410), MemoryTree.SplitSymbol(39447),
                        MemoryTree.SplitSymbol(39492), MemoryTree.SplitSymbol(39521), MemoryTree.SplitSymbol(39606),
                        MemoryTree.SplitSymbol(39691), MemoryTree.SplitSymbol(39774), MemoryTree.SplitSymbol(39803),
                        MemoryTree.SplitSymbol(39834), MemoryTree.SplitSymbol(39915), MemoryTree.SplitSymbol(39978),
                        MemoryTree.SplitSymbol(40057)
                    }
                },
                {
                    MemoryTree.SplitSymbol(38976), new[]
                    {
                        MemoryTree.SplitSymbol(39337), MemoryTree.SplitSymbol(40110), MemoryTree.SplitSymbol(40141),
                        MemoryTree.SplitSymbol(40178)
                    }
                },
                {
                    MemoryTree.SplitSymbol(39010), new[]
                    {
                        MemoryTree.SplitSymbol(39337), MemoryTree.SplitSymbol(40110), MemoryTree.SplitSymbol(40209),
                        MemoryTree.SplitSymbol(40236), MemoryTree.SplitSymbol(40271)
                    }
                },
                {
                    MemoryTree.SplitSymbol(38944), new[]
                    {
                        MemoryTree.SplitSymbol(40209), MemoryTree.SplitSymbol(40300), MemoryTree.SplitSymbol(40325)
                    }
                },
                {
                    MemoryTree.SplitSymbol(38918), new[]
                    {
                        MemoryTree.SplitSymbol(39337), MemoryTree.SplitSymbol(40110), MemoryTree.SplitSymbol(40348),
                        MemoryTree.SplitSymbol(40363), MemoryTree.SplitSymbol(40380), MemoryTree.SplitSymbol(40413),
                        MemoryTree.SplitSymbol(40460)
                    }
                },
                {
                    MemoryTree.SplitSymbol(40539), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(40629), MemoryTree.SplitSymbol(40682),
                        MemoryTree.SplitSymbol(40727), MemoryTree.SplitSymbol(40754), MemoryTree.SplitSymbol(40795),
                        MemoryTree.SplitSymbol(40830)
                    }
                },
                {
                    MemoryTree.SplitSymbol(40861), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(40878), MemoryTree.SplitSymbol(40927),
                        MemoryTree.SplitSymbol(40988), MemoryTree.SplitSymbol(41047), MemoryTree.SplitSymbol(41114),
                        MemoryTree.SplitSymbol(40413), MemoryTree.SplitSymbol(41161), MemoryTree.SplitSymbol(41216),
                        MemoryTree.SplitSymbol(41279)
                    }
                },
                {
                    MemoryTree.SplitSymbol(41328), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(41353), MemoryTree.SplitSymbol(41390),
                        MemoryTree.SplitSymbol(41447)
                    }
                },
                {
                    MemoryTree.SplitSymbol(41494), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(41353), MemoryTree.SplitSymbol(41537),
                        MemoryTree.SplitSymbol(41586)
                    }
                },
                {
                    MemoryTree.SplitSymbol(41641), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(41353), MemoryTree.SplitSymbol(41537),
                        MemoryTree.SplitSymbol(41678), MemoryTree.SplitSymbol(41727)
                    }
                },
                {
                    MemoryTree.SplitSymbol(41786), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(40878), MemoryTree.SplitSymbol(41821)
                    }
                },
                {
                    MemoryTree.SplitSymbol(41862), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(40878), MemoryTree.SplitSymbol(41114),
                        MemoryTree.SplitSymbol(40413)
                    }
                },
                {
                    MemoryTree.SplitSymbol(41897), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(41910), MemoryTree.SplitSymbol(41947),
                        MemoryTree.SplitSymbol(42016)
                    }
                },
                {
                    MemoryTree.SplitSymbol(42067), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(41114), MemoryTree.SplitSymbol(42094),
                        MemoryTree.SplitSymbol(42143), MemoryTree.SplitSymbol(42188), MemoryTree.SplitSymbol(42249)
                    }
                },
                {
                    MemoryTree.SplitSymbol(42308), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(41910), MemoryTree.SplitSymbol(42094),
                        MemoryTree.SplitSymbol(42016), MemoryTree.SplitSymbol(42337)
                    }
                },
                {
                    MemoryTree.SplitSymbol(42396), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(42435), MemoryTree.SplitSymbol(42094),
                        MemoryTree.SplitSymbol(41114), MemoryTree.SplitSymbol(40413)
                    }
                }
            };

            // Tables introduced by a later schema version; the loop below also copies them into
            // tableIndexes, and there Add would throw on a name already present.
            upgradeTableIndexes = new Dictionary<string, string[]>
            {
                {
                    MemoryTree.SplitSymbol(39048), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(40629), MemoryTree.SplitSymbol(42488)
                    }
                },
                {
                    MemoryTree.SplitSymbol(39118), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(42547), MemoryTree.SplitSymbol(42600)
                    }
                },
                {
                    MemoryTree.SplitSymbol(39223), new[]
                    {
                        MemoryTree.SplitSymbol(40556), MemoryTree.SplitSymbol(42681), MemoryTree.SplitSymbol(42738),
                        MemoryTree.SplitSymbol(42795), MemoryTree.SplitSymbol(42852), MemoryTree.SplitSymbol(42905),
                        MemoryTree.SplitSymbol(42958), MemoryTree.SplitSymbol(43017), MemoryTree.SplitSymbol(43090),
                        MemoryTree.SplitSymbol(43131), MemoryTree.SplitSymbol(43182)
                    }
                }
            };

            // Merges the upgrade-time tables into tableIndexes, so a new database opened through
            // SaveAssembly gets every table without running the upgrade steps.
            foreach (var kv in upgradeTableIndexes)
            {
                tableIndexes.Add(kv.Key, kv.Value);
            }

            // Runs after both lists are built, so indexes ends with all seven definitions: four
            // plain, then three unique.
            foreach (var index in uniqueIndexes)
            {
                indexes.Add(index);
            }
        }

        /// <summary>
        /// Only stores the wrapper and the optional start callback; nothing is created or started
        /// until GeneratePage runs, which SaveAssembly does for you.
        /// </summary>
        public ActivityTree (BitmapInfo<SqliteConnection> wrapperCount, Action addressAvailable = null)
        {
            database = wrapperCount;
            onStarted = addressAvailable;
        }

        /// <summary>
        /// Binds directly to the native sqlite3_libversion export, which returns a pointer to a
        /// version string owned by the native library.
        /// </summary>
        [ DllImport("sqlite3", EntryPoint = "sqlite3_libversion")]
        static extern IntPtr ShowResource();

        /// <summary>
        /// Turns the native version pointer into a string through ProcessStack.SplitSymbol, passing
        /// -1 as given.
        /// </summary>
        public static string IncreaseToolbar ()
        {
            return ProcessStack.SplitSymbol(ShowResource(), -1);
        }

        /// <summary>
        /// Leaves database and onStarted unset; calling any database method on such an instance
        /// would meet a null wrapper.
        /// </summary>
        private ActivityTree()
        {
        }

        public static ActivityTree SaveAssembly (string wrapperCount, bool addressAvailable, Action lockDisposed = null)
        {
            // The thread cultures are switched to invariant for the whole open, so the
            // string.Format calls that build SQL, including those in the upgrade pass that
            // GeneratePage runs, format the same way on every machine.
            var previousUICulture = Thread.CurrentThread.CurrentUICulture;
            var previousCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var reasonCount = new SqliteConnectionStringBuilder
                {
                    DataSource = wrapperCount
                };

                var connectionString = reasonCount.ToString();

                // These starting values are what the catch block disposes if a step fails before
                // the real connection and tree replace them.
                SqliteConnection connection = ToolboxSite.wrapperCount;
                ActivityTree tree = BuilderEditor.wrapperCount;

                try
                {
                    // Selects the bundled e_sqlite3 native library as the SQLitePCL provider; it
                    // has to happen before the first connection opens.
                    SQLitePCL.raw.SetProvider(new SQLite3Provider_e_sqlite3());

                    // ProjectContext is assigned to a SqliteConnection variable, so it is a
                    // SqliteConnection subtype built from the invariant-culture connection string.
                    connection = new ProjectContext(connectionString);

                    connection.Open();

                    // The factory always hands back the single connection opened above, so every
                    // callback routed through the wrapper shares that one connection.
                    var hubWalCheckpointPages = new StoreSettings(() => connection);

                    tree = new ActivityTree(hubWalCheckpointPages, lockDisposed);

                    // With the flag set, the order is WAL, synchronous, version stamp, tables,
                    // indexes. Because the version is stamped SchemaVersion here, the upgrade pass
                    // that GeneratePage runs afterwards reads 16 and runs none of its steps.
                    if (addressAvailable)
                    {
                        hubWalCheckpointPages.LoadConnection(conn =>
                        {
                            tree.ShowSymbol(conn);
                            tree.EditMenu(conn);
                            tree.BatchBuildDrive(conn);
                            tree.OpenDisk(conn);
                            tree.UnregisterMenu(conn);
                        }
                        );
                    }

                    // Runs the upgrade pass, wires error handlers and storage objects and starts
                    // the worker before the instance is returned.
                    tree.GeneratePage();

                    return tree;

                }catch
                {
                    // On any failure the partly built tree is disposed, which cancels its worker,
                    // the connection is closed, and the bare throw rethrows the original exception
                    // with its stack.
                    tree?.Dispose();
                    connection?.Dispose();
                    throw;
                }
            }
            finally
            {
                // Restored in finally, so the caller's cultures come back whether the open
                // succeeded or threw.
                Thread.CurrentThread.CurrentUICulture = previousUICulture;
                Thread.CurrentThread.CurrentCulture = previousCulture;
            }
        }

        private void ShowSymbol(SqliteConnection wrapperCount)
        {

            using (var command = wrapperCount.CreateCommand())
            {
                command.CommandText = @"            PRAGMA journal_mode = WAL;
            ";
                var addressAvailable = command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Assigned only by GeneratePage; reading it earlier gives null.
        /// </summary>
        public VectorScope AlertConfigStorage
        {
            get
            {
                return alertConfigStorage;
            }

            private set
            {
                alertConfigStorage = value;
            }
        }

        public DirectoryEditor SquadStorage
        {
            get
            {
                return squadStorage;
            }

            private set
            {
                squadStorage = value;
            }
        }

        public EmulatorTable AggregateSampleRequests
        {
            get
            {
                return aggregateSampleRequests;
            }

            private set
            {
                aggregateSampleRequests = value;
            }
        }

        /// <summary>
        /// Sets synchronous to NORMAL; combined with WAL mode this syncs at checkpoints rather than
        /// at every commit.
        /// </summary>
        private void EditMenu(SqliteConnection wrapperCount)
        {
            using (var command = wrapperCount.CreateCommand())
            {
                command.CommandText = @"            PRAGMA synchronous = NORMAL;
              ";
                var addressAvailable = command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes the given version into user_version; the upgrade steps call it inside their own
        /// transaction, so the new number commits together with that step's changes.
        /// </summary>
        private void BatchBuildDrive(SqliteConnection wrapperCount, int version = SchemaVersion)
        {
            using (var command = wrapperCount.CreateCommand())
            {
                // Stamps the schema version: SchemaVersion (16), or the step an upgrade has reached.
                command.CommandText = string.Format(@"PRAGMA user_version = {0}", (object)version);
                
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Raised by the read methods when CleanMethod is false, so those methods fail with this
        /// exception before touching the database.
        /// </summary>
        private void ResolveAssembly ()
        {
            throw new NullReferenceException (@"Event handle missing.");
        }

        /// <summary>
        /// Order matters here: the upgrade runs first so every storage object and the worker see
        /// the current schema. Each call adds one more subscription and starts one more worker
        /// loop.
        /// </summary>
        public void GeneratePage()
        {
            // Throws out of GeneratePage when a step fails or the stored version is newer than
            // SchemaVersion, so in that case no storage object is created and no worker starts.
            UncheckStore();

            // Routes errors raised through DomainOptions.LoadConnection.SplitSymbol to this
            // instance's exception sink.
            DomainOptions.LoadConnection.SplitSymbol += FreeVector;

            // Each storage object receives the shared wrapper plus a handler that forwards its
            // errors to wrapperCount.
            AlertConfigStorage = new SymbolSet(database, DeployCondition);
            SquadStorage = new SymbolEditor(database, ExitStore);
            AggregateSampleRequests = new SolutionFactory(database, RemoveProcess);

            // LongRunning keeps the blocking loop of SplitDrive off the normal pool threads; the
            // task is not stored, so nothing waits for it to end.
            Task.Factory.StartNew(QuoteClient, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Worker entry point. SplitDrive handles other exceptions inside its loop, so this catch
        /// only ends the worker quietly when an OperationCanceledException escapes outside that
        /// inner handler.
        /// </summary>
        private void QuoteClient()
        {
            try
            {
               
                SplitDrive();
               
            }catch(OperationCanceledException)
            {
                //silent
            }
        }

        /// <summary>
        /// Creates the tables of tableIndexes (table name and column definitions) inside one
        /// transaction. IF NOT EXISTS makes repeated opens harmless.
        /// </summary>
        private void OpenDisk(SqliteConnection wrapperCount)
        {
            using (var trans = wrapperCount.BeginTransaction ())
            using (var command = wrapperCount.CreateCommand ())
            {
                foreach (var kv in tableIndexes)
                {
                    // For a table T with column definitions a and b this yields CREATE TABLE IF
                    // NOT EXISTS T (a,b); every definition must already be valid SQL text.
                    command.CommandText = string.Format (@"
            CREATE TABLE IF NOT EXISTS {0} ({1})", kv.Key, string.Join (@",", kv.Value));

                    var addressAvailable = command.ExecuteNonQuery ();
                }

                // If a statement throws, Commit is never reached and disposing the transaction
                // rolls back every table created in this call.
                trans?.Commit ();
            }
        }

        /// <summary>
        /// Creates every index in indexes, both plain and unique, in one transaction, the same way
        /// upgrade step 12 does for older databases.
        /// </summary>
        private void UnregisterMenu(SqliteConnection wrapperCount)
        {
            using (var trans = wrapperCount.BeginTransaction ())
            using (var command = wrapperCount.CreateCommand ())
            {
                foreach (var col in indexes)
                {
                    // The index name joins the columns with one looked-up separator and then
                    // formats table and joined columns through another lookup; the statement
                    // prefixes IX_, giving IX_ followed by that formatted name.
                    var lockDisposed = string.Join (MemoryTree.SplitSymbol(4276), col.Columns);
                    var bitmapAvailable = string.Format (MemoryTree.SplitSymbol(33897), col.Table, lockDisposed);

                    var activeVersion = string.Join (@",", col.Columns);

                    // Produces CREATE UNIQUE INDEX IF NOT EXISTS IX_name ON table (col1,col2) for
                    // unique entries and omits UNIQUE for the others.
                    command.CommandText = string.Format (@"
            CREATE {0}INDEX IF NOT EXISTS IX_{1} ON {2} ({3})",
            col.Unique ? @"UNIQUE " : @"",
            bitmapAvailable,
            col.Table,
            activeVersion);

                    command.ExecuteNonQuery ();
                }

                trans?.Commit ();
            }
        }

        /// <summary>
        /// Worker loop: wait for a signal, take every queued item, write them in one transaction,
        /// notify, checkpoint, pause, repeat. It leaves only by the break after cancellation.
        /// </summary>
        private void SplitDrive()
        {
            IconLoader.SplitSymbol(@"Executing batch db work @ {0}");
            onStarted?.Invoke();

            // Reused across batches and cleared at the end of each one; if a batch throws before
            // the clear, its items stay here and run again with the next batch.
            var magnetoList = new List<FileSerializer> ();

            // Nothing sets this event, so the WaitOne below always waits its full 350 ms and works
            // as a fixed pause that lets more items queue before the next drain.
            var mre = new AutoResetEvent (false);
            while (true)
            {
                try
                {
                    // Blocks until CleanMenuItem or Dispose signals; resetting before the drain
                    // means a signal arriving during the drain is kept for the next round.
                    workAvailable.Wait();
                    workAvailable.Reset();
                    FileSerializer tennId;
                    // Takes everything queued so far; items queued after this loop ends wait for
                    // the next batch.
                    while (pendingWork.TryDequeue(out tennId))
                    {
                        magnetoList.Add(tennId);
                    }

                    var createdSessionId = new List<string>();
                    // The whole batch shares one transaction on the wrapper's connection, so N
                    // queued items cost one commit rather than N.
                    database.LoadConnection (conn =>
                    {
                        using (var trans = conn.BeginTransaction ())
                        {
                            foreach (var item in magnetoList)
                            {
                                try
                                {
                                    // Each item's action receives the open connection and writes
                                    // its own rows; a failing item is reported and skipped while
                                    // the others in the batch still commit.
                                    item.PersistTraceAction(conn);
                                }
                                catch (Exception ex)
                                {
                                    wrapperCount?.Invoke(ex);
                                }
                            }
                            // Commit comes before the notifications below, so handlers only hear
                            // about sessions whose rows are already committed.
                            trans?.Commit ();

                            // Collects one ID per flagged item, not per session: two flagged items
                            // for the same session produce two notifications.
                            foreach(var item in magnetoList)
                            {
                                if(item.NewlyPersisted)
                                {
                                    createdSessionId.Add(item.SessionStorage.SessionID);
                                }
                            }
                        }
                    }
                        );

                    // Raised after the connection callback has returned; a throwing handler is
                    // reported and the remaining IDs are still notified.
                    foreach (var id in createdSessionId)
                    {
                        try
                        {
                            sessionPersisted?.Invoke(id);
                        }
                        catch (Exception ex)
                        {
                            wrapperCount?.Invoke(ex);
                        }
                    }

                    // GroupBy with the key selected yields each distinct FileResolver once, so a
                    // session with five queued items gets UnregisterMenu called a single time per
                    // batch.
                    foreach (var grp in magnetoList.Select (c => c.SessionStorage).GroupBy (c => c).Select (c => c.Key))
                    {
                        try
                        {
                            grp.UnregisterMenu ();
                        }
                        catch (Exception ex)
                        {
                            wrapperCount?.Invoke (ex);
                        }
                    }

                    magnetoList.Clear ();

                    // Checked after the batch is written, so the items drained after Dispose's
                    // wake-up are still committed before the loop exits.
                    if (cancellation.IsCancellationRequested)
                        break;

                    // Checkpoints the WAL after every batch when manual checkpoints are on;
                    // otherwise ChangeRegistry returns at once.
                    ChangeRegistry();
                    var selectedCds = mre.WaitOne (TimeSpan.FromMilliseconds (350));
                }
                catch (Exception ex)
                {
                    // Any error outside the per-item handlers, such as a failing commit, is
                    // reported and the loop goes back to waiting instead of ending the worker.
                    wrapperCount?.Invoke (ex);
                }
            }
        }

        /// <summary>
        /// Queues one unit of work for the worker: wrapperCount is the action run against the
        /// connection, addressAvailable the session it belongs to, lockDisposed whether to raise
        /// the persisted notification afterwards.
        /// </summary>
        public void CleanMenuItem  (ReferenceSet wrapperCount, FileResolver addressAvailable, bool lockDisposed)
        {
            pendingWork.Enqueue(new FileSerializer
            {
                PersistTraceAction = wrapperCount,
                SessionStorage = addressAvailable,
                NewlyPersisted = lockDisposed
            });    
            // Set comes after Enqueue so the worker, once woken, always finds this item in the
            // queue.
            workAvailable.Set();
        }

        /// <summary>
        /// Brings the schema up to date one step at a time. pageCount is the stored schema version
        /// (user_version). Each "if (pageCount &lt; N)" block runs in its own transaction, stores N
        /// as the version and then raises pageCount to N, so the steps apply in order. A failing
        /// step rolls back only itself and throws out of here; the next open resumes from it.
        /// </summary>
        private void UncheckStore()
        {
            // Becomes true when an existing database starts below SchemaVersion; it is acted on
            // only after the connection callback has returned.
            bool deleteWal = false;
            // Every step below runs on the wrapper's connection inside this one callback; a
            // throwing step leaves the later steps unrun and propagates out of UncheckStore.
            database.LoadConnection (conn =>
            {
                int pageCount;
                bool isRow;
                using (var command = conn.CreateCommand ())
                {
                    command.CommandText = @"pragma user_version";
                    // This stored schema version is the value every upgrade step below is compared against.
                    pageCount = Convert.ToInt32 (command.ExecuteScalar ());

                    // True when the database holds any table, that is a schema to upgrade.
                    command.CommandText = @"SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'";
                    isRow = Convert.ToBoolean (command.ExecuteScalar ());
                }

                if (isRow)
                {
                    // A version above SchemaVersion (16) is refused with an exception rather than
                    // opened as is. A version below it marks the WAL for a checkpoint once the
                    // connection is released.
                    if (pageCount > SchemaVersion)
                        throw new StubHelper (string.Format (@"Database schema version {0} is newer than the supported version {1}.", pageCount, SchemaVersion));
                    else
                        deleteWal = pageCount < SchemaVersion;

                   // Step 2 seeds two Sequence rows (id 0 with 0, id 1 with 1000000) and the
                   // Active row of SessionState. INSERT OR REPLACE overwrites rows that already
                   // exist instead of failing on the key.
                   if(pageCount<2)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command2 = conn.CreateCommand())
                        {
                            command2.CommandText = @"
        INSERT OR REPLACE INTO Sequence(id, assemblyID) VALUES(0, 0);";

                            command2.ExecuteNonQuery();

                            command2.CommandText = @"
        INSERT OR REPLACE INTO Sequence(id, assemblyID) VALUES(1, 1000000);";
                          
                            command2.ExecuteNonQuery();


                            command2.CommandText = @"
        INSERT OR REPLACE INTO SessionState(id, name) VALUES(1, 'Active');";

                            command2.ExecuteNonQuery();

                            // Stamping inside the step's transaction keeps version and data in
                            // step: either both commit or neither does.
                            BatchBuildDrive(conn, 2);
                            trans?.Commit();
                        }
                        // Raising the local copy lets the later if blocks chain in one pass; for a
                        // database at version 1, steps 2 through 16 all run in order.
                        pageCount = 2;
                    }
                   

                    // Step 3 empties MagnetoGroup and MagnetoSample, gives each existing Magneto
                    // id a MagnetoGroup row with a fresh GUID, then empties Magneto. Example:
                    // Magneto ids 4 and 9 leave two MagnetoGroup rows, (4, new guid) and (9, new
                    // guid), and no Magneto rows.
                    if(pageCount<3)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command3 = conn.CreateCommand())
                        {
                            command3.CommandText = @"
        DELETE FROM MagnetoGroup";
                          
                            command3.ExecuteNonQuery();

                            command3.CommandText = @"
        DELETE FROM MagnetoSample";
                          
                            command3.ExecuteNonQuery();


                          command3.CommandText = @"
        SELECT id FROM Magneto";

                        // The same command object is then reused for the inserts, so all ids are
                        // read and the reader is closed first.
                        var ltuList = new List<int>();
                           
                           using(var reader = command3.ExecuteReader())
                           {
                                while(reader.Read())
                                {
                                    var id = reader.GetInt32(0);
                                    ltuList.Add(id);
                                 }
                            }

                            foreach(var id in ltuList)
                            {
                                command3.CommandText = @"
        INSERT INTO MagnetoGroup(magnetoID, groupGuid) VALUES(@magnetoID, @groupGuid)";

                                // Guid.NewGuid gives every group a different identifier even when
                                // many magneto ids are copied in one step.
                                command3.Parameters.AddWithValue("@groupGuid", Guid.NewGuid().ToString());
                                command3.Parameters.AddWithValue("@magnetoID", id);
                                

                                var selectedCds = command3.ExecuteNonQuery();
                                // Clearing drops this iteration's parameters; otherwise the next
                                // AddWithValue would add a second parameter with the same name.
                                command3.Parameters.Clear();
                                
                            }

                            // Magneto is emptied only after its ids have been copied into
                            // MagnetoGroup above.
                            command3.CommandText = @"
        DELETE FROM Magneto";
                          
                            command3.ExecuteNonQuery();
                            BatchBuildDrive(conn, 3);
                            trans?.Commit();
                        }
                        pageCount = 3;
                    }

            
                    // Step 4 adds two sequence columns to SessionSync; SQLite requires a non-null
                    // default when adding a NOT NULL column, so every existing row receives
                    // 1000000.
                    if(pageCount<4)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command4 = conn.CreateCommand ())
                        {
                            command4.CommandText = @"ALTER TABLE SessionSync ADD COLUMN hostSequenceNumber INTEGER NOT NULL DEFAULT 1000000";
                                
                                var reasonCount = command4.ExecuteNonQuery();

                                command4.Parameters.Clear();

                            command4.CommandText = @"ALTER TABLE SessionSync ADD COLUMN commentSequenceNumber INTEGER NOT NULL DEFAULT 1000000";
                          
                           var loaderList = command4.ExecuteNonQuery();
                           
                            BatchBuildDrive(conn, 4);
                            trans?.Commit();
                        }
                        pageCount = 4;
                    }


                    // Step 5 adds two more sequence columns, empties SessionSync, then adds
                    // assemblyVersion, so after this step SessionSync holds no rows at all.
                    if(pageCount<5)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command5 = conn.CreateCommand())
                        {
                            command5.CommandText = @"ALTER TABLE SessionSync ADD COLUMN routeSequenceNumber INTEGER NOT NULL DEFAULT 1000000";

                            var bitmapAvailable = command5.ExecuteNonQuery();
                            command5.Parameters.Clear();
                            

                            command5.CommandText = @"ALTER TABLE SessionSync ADD COLUMN lastSampleSetSequenceNumber INTEGER NOT NULL DEFAULT 1000000";
                          
                            var reasonCount2 = command5.ExecuteNonQuery();
                            command5.Parameters.Clear();

                            command5.CommandText = @"
        DELETE FROM SessionSync";
                          
                            command5.ExecuteNonQuery();
                            command5.Parameters.Clear();

                            command5.CommandText = @"
ALTER TABLE SessionSync
ADD assemblyVersion INTEGER NOT NULL DEFAULT 1000000";
                          
                            var loaderList2 = command5.ExecuteNonQuery();

                            BatchBuildDrive(conn, 5);
                            trans?.Commit();
                        }
                        pageCount = 5;
                    }

                    // Step 6 adds the isAdhoc flag and seeds two SessionType rows. Row 1 is stored
                    // with isAdhoc 1; row 2 omits the column, and since REPLACE deletes any old
                    // row before inserting, it receives the default 0.
                    if(pageCount<6)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command6 = conn.CreateCommand())
                        {
                            command6.CommandText = @"
ALTER TABLE SessionType ADD COLUMN isAdhoc INTEGER NOT NULL DEFAULT 0";
                          
                            var selectedCds = command6.ExecuteNonQuery();
                            command6.Parameters.Clear();

                            command6.CommandText = @"
                INSERT OR REPLACE INTO SessionType(id, name, isAdhoc) VALUES(1, 'TCP Ping', 1)";
                          
                            var xProjectDisposed = command6.ExecuteNonQuery();
                            command6.Parameters.Clear();

                            command6.CommandText = @"
                INSERT OR REPLACE INTO SessionType(id, name) VALUES(2, 'ICMP Ping')";
                          
                            command6.ExecuteNonQuery();
                            command6.Parameters.Clear();

                            BatchBuildDrive(conn, 6);
                            trans?.Commit();
                        }
                        pageCount = 6;
                    }

                    // Step 7 adds two interval columns; existing sessions receive 60000 and 1000
                    // respectively.
                    if(pageCount<7)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command7 = conn.CreateCommand())
                        {
                            command7.CommandText = @"
 ALTER TABLE Session ADD delayAverageInterval INTEGER NOT NULL DEFAULT 60000";
                          
                            var selectedCds2 = command7.ExecuteNonQuery();

                            command7.CommandText = @"
 ALTER TABLE Session ADD delayRecentInterval INTEGER NOT NULL DEFAULT 1000";
                          
                            var reasonCount3 = command7.ExecuteNonQuery();

                            BatchBuildDrive(conn, 7);
                            trans?.Commit();
                        }
                        pageCount = 7;
                    }



                    // Step 8 rewrites each Session.dataSource that carries a data-source prefix,
                    // then adds the nullable hubSessionID column.
                    if(pageCount<8)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command8 = conn.CreateCommand())
                        {
                            command8.CommandText = @"
SELECT id, dataSource FROM Session";

                        using(var reader2 = command8.ExecuteReader())
                        using(var command9 = conn.CreateCommand())
                        {
                            // A second command performs the updates while the first still holds
                            // the open reader over Session.
                            command9.CommandText = @"UPDATE Session SET dataSource=@dataSource WHERE id=@id";


                              while(reader2.Read())
                              {
                                  var id = reader2.GetInt32(0);
                          var ds = reader2.GetString(1);

                          var newDs = ds;
                          // Both spellings of the prefix are replaced with looked-up text; a value
                          // with neither spelling comes out identical to what was read.
                          newDs = newDs.Replace("Data Source=", MemoryTree.SplitSymbol(115072));
                          newDs = newDs.Replace("DataSource=", MemoryTree.SplitSymbol(115134));
                          // A row is updated only when DockingPaneStream.SplitSymbol(newDs, ds)
                          // returns true; otherwise its stored value is left as it is.
                          if(DockingPaneStream.SplitSymbol(newDs,ds))
                          {
                              command9.Parameters.AddWithValue("@dataSource", newDs);
                              command9.Parameters.AddWithValue("@id", id);
                              var rowsUpdated = command9.ExecuteNonQuery();
                              command9.Parameters.Clear();
                          }
                      }


                }
                            
                            
                            // The reader has been disposed by now, so command8 can be reused for
                            // the schema change.
                            command8.CommandText = @"ALTER TABLE Session ADD hubSessionID INTEGER NULL";
                          
                            var changedList = command8.ExecuteNonQuery();
                            BatchBuildDrive(conn, 8);
                            trans?.Commit();
                        }
                        pageCount = 8;
                    }

                    // Creates the tables of upgradeTableIndexes, plus an index on
                    // SampleSet(sessionID). IF NOT EXISTS keeps this harmless when the
                    // fresh-create path already built them.
                    if(pageCount <9)
                    {
                        using (var trans = conn.BeginTransaction())
                        using (var command10 = conn.CreateCommand())
                        {
                            foreach (var kv in upgradeTableIndexes)
                            {
                                command10.CommandText = string.Format(@"
            CREATE TABLE IF NOT EXISTS {0} ({1})", kv.Key, string.Join(@",", kv.Value));

                                var reasonCount = command10.ExecuteNonQuery();
                            }

                            command10.CommandText = @"
        CREATE INDEX IF NOT EXISTS IX_SampleSet_SessionID ON SampleSet(sessionID)";
                          
                            var loaderList = command10.ExecuteNonQuery();

                            BatchBuildDrive(conn, 9);
                            trans?.Commit();
                        }
                        pageCount = 9;
                    }



                    // Step 10 adds isEnabled with default 1, so every existing row starts enabled.
                    if(pageCount<10)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command11 = conn.CreateCommand())
                        {
                            command11.CommandText = @"
        ALTER TABLE FileTreeentification ADD COLUMN isEnabled INTEGER NOT NULL DEFAULT 1";
                          
                            var bitmapAvailable = command11.ExecuteNonQuery();

                            // Rows marked deleted are then switched off: a row with deleted=1 ends
                            // with isEnabled 0, every other row keeps 1.
                            command11.CommandText = @"
        UPDATE FileTreeentification SET isEnabled=0 WHERE deleted=1";
                          
                            var reasonCount = command11.ExecuteNonQuery();

                            BatchBuildDrive(conn, 10);
                            trans?.Commit();
                        }
                        pageCount = 10;
                    }

                    // Step 11 creates the three unique indexes; if a table already holds
                    // duplicates in the indexed columns the CREATE fails, this step rolls back and
                    // the upgrade throws.
                    if(pageCount<11)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command12 = conn.CreateCommand())
                        {
                            foreach (var act in uniqueIndexes)
                            {
                                var tennId = string.Join (MemoryTree.SplitSymbol(4276), act.Columns);

                                var lockDisposed = string.Format (MemoryTree.SplitSymbol(33897), act.Table, tennId);

                                var containerList = string.Join (@",", act.Columns);

                                command12.CommandText = string.Format (@"
            CREATE {0}INDEX IF NOT EXISTS IX_{1} ON {2} ({3})",
                                    act.Unique ? @"UNIQUE " : @"",
                                    lockDisposed,
                                    act.Table,
                                    containerList);

                                var lootId = command12.ExecuteNonQuery ();
                            }

                            // Strips the Data Source= text wherever it appears inside
                            // SessionSetting.symbol, for example 'Data Source=x' becomes 'x'.
                            command12.CommandText = @"UPDATE SessionSetting SET symbol=replace(symbol, 'Data Source=', '')";
                            command12.ExecuteNonQuery ();
                            BatchBuildDrive(conn, 11);
                            trans?.Commit ();
                        }
                        pageCount = 11;
                    }

                    // Step 12 creates every index in indexes; the unique ones built in step 11
                    // already exist and IF NOT EXISTS skips them.
                    if(pageCount<12)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command13 = conn.CreateCommand())
                        {
                            foreach (var col in indexes)
                            {
                                var lockDisposed = string.Join (MemoryTree.SplitSymbol(4276), col.Columns);

                                var bitmapAvailable = string.Format (MemoryTree.SplitSymbol(33897), col.Table, lockDisposed);

                                var activeVersion = string.Join (@",", col.Columns);

                                command13.CommandText = string.Format (@"
            CREATE {0}INDEX IF NOT EXISTS IX_{1} ON {2} ({3})",
                                    col.Unique ? @"UNIQUE " : @"",
                                    bitmapAvailable,
                                    col.Table,
                                    activeVersion);

                                var loaderList = command13.ExecuteNonQuery ();
                            }

                            // Empties ConfigItemHistory, which Session rows reference through
                            // equipmentAddrHistID; readers use a LEFT OUTER JOIN, so sessions
                            // still load with the history fields falling back to empty text.
                            command13.CommandText = @"DELETE FROM ConfigItemHistory";
                            var selectedLoader = command13.ExecuteNonQuery ();
                            BatchBuildDrive(conn, 12);
                            trans?.Commit ();
                        }
                        pageCount = 12;
                    }

                    // Step 13 adds defaultGateway, where existing rows get an empty string, and
                    // wasPresent, where existing rows get NULL.
                    if(pageCount<13)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command14 = conn.CreateCommand())
                        {
                            command14.CommandText = @"
        ALTER TABLE Session ADD defaultGateway TEXT NULL DEFAULT ''";
                          
                            var selectedCnt = command14.ExecuteNonQuery();
                            command14.Parameters.Clear();

                          
                            command14.CommandText = @"
        ALTER TABLE SampleSet ADD wasPresent INTEGER NULL";
                          
                            var reasonCount2 = command14.ExecuteNonQuery();
                            command14.Parameters.Clear();

                            BatchBuildDrive(conn, 13);
                            trans?.Commit();
                        }   
                        pageCount = 13;
                    }

                    // Step 14 adds two columns, where existing CollectorSetting rows get a
                    // threshold of 15, then rebuilds CollectorSettingEmailAddress with a UNIQUE
                    // pair constraint.
                    if(pageCount<14)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command15 = conn.CreateCommand())
                        {
                            command15.CommandText = @"
ALTER TABLE ConfigComponent ADD displayUnit TEXT NULL DEFAULT NULL";
                          
                            var selectedLootId = command15.ExecuteNonQuery();

                            command15.CommandText = @"
ALTER TABLE CollectorSetting ADD emailSendFailureThresholdPercentage INTEGER NOT NULL DEFAULT 15";
                          
                            command15.ExecuteNonQuery();

                            // SQLite cannot add a table constraint through ALTER TABLE, so the
                            // table is recreated under a temporary name, filled, the old one
                            // dropped and the new one renamed.
                            command15.CommandText = @"
                CREATE TABLE CollectorSettingEmailAddressS2
                (
                    id                                              INTEGER PRIMARY KEY ASC,
                    collectorSettingID                              INTEGER NOT NULL,
                    emailAddr                                       TEXT NOT NULL,
                    UNIQUE (collectorSettingID, emailAddr)
                )";

                            command15.ExecuteNonQuery();

                            // Copies every row with its id; if two rows share the same
                            // collectorSettingID and emailAddr, the UNIQUE constraint rejects the
                            // copy and the whole step rolls back.
                            command15.CommandText = @"
                INSERT INTO CollectorSettingEmailAddressS2
                SELECT id, collectorSettingID, emailAddr
                FROM CollectorSettingEmailAddress";

                            command15.ExecuteNonQuery();

                            // The drop happens only after the copy succeeded, inside the same
                            // transaction, so no address rows are lost on failure.
                            command15.CommandText = @"DROP TABLE CollectorSettingEmailAddress";

                            command15.ExecuteNonQuery();

                            command15.CommandText = @"ALTER TABLE CollectorSettingEmailAddressS2 RENAME TO CollectorSettingEmailAddress";

                            command15.ExecuteNonQuery();

                            // One more statement from the lookup runs inside this step's
                            // transaction.
                            command15.CommandText = MemoryTree.SplitSymbol(144536);

                            command15.ExecuteNonQuery();

                            BatchBuildDrive(conn, 14);
                            trans?.Commit();
                        }
                        pageCount = 14;
                    }

                    // Step 15 adds the alert columns; alertsEnabled starts as 0 for existing
                    // sessions, and the set references start as NULL.
                    if(pageCount<15)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command16 = conn.CreateCommand())
                        {
                            command16.CommandText = @"
                        ALTER TABLE Session ADD alertsEnabled INTEGER NOT NULL DEFAULT 0";

                            command16.ExecuteNonQuery();

                            command16.CommandText = @"
                        ALTER TABLE Session ADD alertConditionSet INTEGER NULL DEFAULT NULL";

                            command16.ExecuteNonQuery();

                            command16.CommandText = @"
ALTER TABLE Session ADD alertEquipmentSet INTEGER NULL DEFAULT NULL";
            
                            var xProjectDisposed2 = command16.ExecuteNonQuery();

                            command16.CommandText = @"
                ALTER TABLE Session ADD alertEmailAddressSet INTEGER NULL DEFAULT NULL";

                            command16.ExecuteNonQuery();

                            command16.CommandText = @"
                ALTER TABLE Session ADD smtpPassword TEXT NULL DEFAULT ''";

                            command16.ExecuteNonQuery();

                            BatchBuildDrive(conn, 15);
                            trans?.Commit();
                        }
                        pageCount = 15;
                    }

                    // Step 16 adds the SSH columns, with an empty password and a NULL key path for
                    // existing sessions.
                    if(pageCount<16)
                    {
                        using(var trans = conn.BeginTransaction())
                        using(var command17 = conn.CreateCommand())
                        {
                            command17.CommandText = @"
        ALTER TABLE Session ADD sshPassword TEXT NULL DEFAULT ''";
                          
                            var i17 = command17.ExecuteNonQuery();
                            
                            command17.CommandText = @"
ALTER TABLE Session ADD sshPublicKeyPath TEXT NULL DEFAULT NULL";

                            var i18 = command17.ExecuteNonQuery();
                            BatchBuildDrive(conn, 16);
                            trans?.Commit();
                        }
                        pageCount = 16;
                    }
                }

                // Stamps SchemaVersion when the version is still below it, that is when the
                // database held no table and no step ran.
                if (pageCount < SchemaVersion)
                    BatchBuildDrive (conn);
            });

            // Runs after the callback has returned and only when an upgrade started below
            // SchemaVersion; it still does nothing unless ManualWalCheckpointsEnabled was switched
            // on before this pass.
            if (deleteWal)
                ChangeRegistry ();
        }

        /// <summary>
        /// Loads one session by identifier: the looked-up query text has the identifier formatted
        /// into it, the first row goes through UpdatePane, and no row raises
        /// ArgumentOutOfRangeException.
        /// </summary>
        public FileProvider AddPciture(string wrapperCount)
        {
            if (!CleanMethod)
                ResolveAssembly();

            return database.RegisterIcon (conn =>
            {
                using (var command = conn.CreateCommand ())
                {
                    // The identifier becomes part of the SQL text through string.Format rather
                    // than a parameter, so its characters shape the statement.
                    command.CommandText = string.Format (MemoryTree.SplitSymbol(145420), wrapperCount.ToString ());
                    using (var response = command.ExecuteReader ())
                    {
                        if (response.Read ())
                            return UpdatePane (response);
                    }
                }

                throw new ArgumentOutOfRangeException (MenuInvoker.SplitSymbol (MemoryTree.SplitSymbol(148028), wrapperCount));
            }
            );
        }

        /// <summary>
        /// Returns the first column of every row from the looked-up query as strings; unlike most
        /// readers here it has no CleanMethod check.
        /// </summary>
        public string[] GenerateStore()
        {
            return database.RegisterIcon (conn =>
            {
                var idList = new List<string> ();
                using (var command = conn.CreateCommand ())
                {
                    command.CommandText = MemoryTree.SplitSymbol(145324);
                    using (var response = command.ExecuteReader ())
                    {
                        while (response.Read ())
                        {
                            idList.Add (response.GetString (0));
                        }
                    }
                }

                return idList;
            }
            ).ToArray ();
        }

        /// <summary>
        /// True as soon as one FileTreeentification row has deleted=0; an empty table gives false.
        /// </summary>
        public bool ClearStream()
        {
            if (!CleanMethod)
                ResolveAssembly();

            return database.RegisterIcon (conn =>
            {
                using (var command = conn.CreateCommand ())
                {
                    command.CommandText = "select count(1) from FileTreeentification where deleted=0";
                    return Convert.ToInt32 (command.ExecuteScalar ())>0;
                }
            }
            );
        }

        /// <summary>
        /// Runs AllocateDatabase on the wrapper's connection and returns its addresses.
        /// </summary>
        public string[] DisposeTemplate ()
        {
            if (!CleanMethod)
                ResolveAssembly();

            return database.RegisterIcon (AllocateDatabase);
        }

        /// <summary>
        /// Runs FindServer on the wrapper's connection and returns its snapshots.
        /// </summary>
        public ISessionSnapshot[] SelectVector()
        {
            if (!CleanMethod)
                ResolveAssembly();

            return database.RegisterIcon (FindServer);
        }

        /// <summary>
        /// Sums two looked-up counts for the entity with this unique identifier, using its layer
        /// and assemblyId as keys for the follow-up queries.
        /// </summary>
        public long DeleteAddin(string wrapperCount)
        {
            if (!CleanMethod)
                ResolveAssembly();

            return database.RegisterIcon (conn =>
            {
                var total = 0L;

                // These stay 0 when no row matches, and the two later queries then run with layer
                // 0 and assemblyId 0.
                int felAssemblyId = 0, bloblessAssemblyId = 0;
                using (var command = conn.CreateCommand ())
                {
                    command.CommandText = "select layer, assemblyId from FileTreeentification where uniqueIdentifier =@uniqueIdentifier";

                    command.Parameters.AddWithValue ("@uniqueIdentifier", (object)wrapperCount);


                    using (var response = command.ExecuteReader ())
                    {
                        if (response.Read ())
                        {
                            // A matching row with either value NULL ends the method at once with
                            // 0.
                            if (response.IsDBNull (0) || response.IsDBNull (1))
                                return 0L;

                            felAssemblyId = response.GetInt32 (0);
                            bloblessAssemblyId = response.GetInt32 (1);
                        }
                        // The command is reused for the next query, so each reader is closed
                        // before the next execute.
                        response.Close ();
                    }


                    // The second query gives a count, which is added, and a second value kept as
                    // renderType; if either column is NULL, both stay out and renderType stays 0.
                    command.CommandText = MemoryTree.SplitSymbol(148280);
                    command.Parameters.Clear ();
                    command.Parameters.AddWithValue (@"@layer", felAssemblyId);
                    command.Parameters.AddWithValue (@"@assemblyId", bloblessAssemblyId);
                    var renderType = 0L;
                    using (var response = command.ExecuteReader ())
                    {
                        if (response.Read () && 
                            (!response.IsDBNull (0)) &&
                            (!response.IsDBNull (1)))
                        {
                            total += response.GetInt64 (0);
                            renderType = response.GetInt64 (1);
                        }
                        response.Close ();
                    }

                    // The third query is keyed by layer and renderType, and its first column is
                    // added too. Example: 120 from the second query and 30 here return 150.
                    command.CommandText = MemoryTree.SplitSymbol(149474);
                    command.Parameters.Clear ();

                    command.Parameters.AddWithValue (@"@layer", felAssemblyId);
                    command.Parameters.AddWithValue (MemoryTree.SplitSymbol(150498), renderType);

                    using (var response = command.ExecuteReader ())
                    {
                        if (response.Read ())
                        {
                            total += response.GetInt64 (0);
                        }
                        response.Close ();
                    }

                    command.Connection = ToolboxSite.wrapperCount;

                }

                return total;
            }
            );
        }

        /// <summary>
        /// Loads every session of one analysis, joined to its address-history row when one exists;
        /// a row whose mapping throws is reported and skipped, and the rest are returned.
        /// </summary>
        public ISessionSnapshot[] CleanIcon(string wrapperCount)
        {
            if (!CleanMethod)
                ResolveAssembly();

            return database.RegisterIcon (conn =>
            {
                var snapList = new List<ISessionSnapshot> ();
                using (var command = conn.CreateCommand ())
                {
                    const string query = @"
        SELECT S.id,
               S.lastHostUpdateDateTime,
               S.lastCommentUpdateDateTime,
               S.dataSource,
               S.type,
               S.equipmentName,
               S.equipmentAddr,
               S.protocolPort,
               S.delayAverageInterval,
               S.delayRecentInterval,
               COALESCE(EH.modeName, '') AS equipmentAddrHistModeName,
               COALESCE(EH.symbol, '') AS equipmentAddrHistSymbol,
               S.dynamicDnsModeID,
               S.sentinelID,
               S.magnetoID,
               S.smtpPassword,
               S.addTraceHops,
               S.addTraceTimeout,
               EH.equipmentAddr AS equipmentAddrHistObj,
               S.sessionUniqueID,
               S.analysisID,
               S.lastSampleDateTime
        FROM 
            Session AS S
        LEFT OUTER JOIN 
            ConfigItemHistory AS EH
        ON
            EH.id = S.equipmentAddrHistID
        WHERE 
            S.analysisID = @analysisID";

                    // The analysis id goes in as a parameter, so its text never alters the
                    // statement.
                    command.CommandText = query;

                    command.Parameters.AddWithValue ("@analysisID", (object)wrapperCount);

                    using (var response = command.ExecuteReader ())
                    {
                        while (response.Read ())
                        {
                            try
                            {
                                var snap = UpdatePane (response);
                                snapList.Add (snap);
                            }
                            catch (Exception ex)
                            {
                                // Reporting per row keeps one bad row from hiding the other
                                // sessions of the analysis.
                                if (this.wrapperCount != null)
                                    this.wrapperCount ((ex));
                            }
                        }
                    }
                }

                return snapList.ToArray ();
            }
            );
        }

        /// <summary>
        /// Builds a FileProvider from the current reader row. Every value is fetched by column name
        /// through GetOrdinal, so column order does not matter but each named column must be
        /// present or the call throws.
        /// </summary>
        private FileProvider UpdatePane (DbDataReader wrapperCount)
        {
            // id, equipmentName, equipmentAddr and dataSource are read with typed getters, so a
            // NULL in any of them throws and the caller skips the row.
            var analysisID = wrapperCount.GetInt64 (wrapperCount.GetOrdinal (@"id"));
            var deviceSentinelId = wrapperCount.GetString (wrapperCount.GetOrdinal (@"equipmentName"));
            var imageSaveTimestamp = wrapperCount.GetString (wrapperCount.GetOrdinal (@"equipmentAddr"));
            var raceWaveGraph = wrapperCount.GetString (wrapperCount.GetOrdinal (@"dataSource"));
            // The stored integer is narrowed to byte before it becomes a CollectorMode.
            var keyspace = (CollectorMode) (byte) wrapperCount.GetInt32 (wrapperCount.GetOrdinal (@"type"));
            var sessionUniqueID = ConfigScope.SplitSymbol (wrapperCount.GetValue (wrapperCount.GetOrdinal (@"sessionUniqueID")));
            var hubSentinelID = wrapperCount.GetInt64 (wrapperCount.GetOrdinal (@"hubSentinelID"));
            var hubSessionID = wrapperCount.GetInt64 (wrapperCount.GetOrdinal (@"hubSessionID"));
            var block_hash = ConfigScope.SplitSymbol (wrapperCount.GetValue (wrapperCount.GetOrdinal (@"descriptorID")));
            var tagEnlog = wrapperCount.GetString (wrapperCount.GetOrdinal (@"workId"));
            var whenTagNotFound = ConfigScope.SplitSymbol (wrapperCount.GetValue (wrapperCount.GetOrdinal (@"remoteController")));
            var userRecord = (DynamicDnsMode) wrapperCount.GetInt32 (wrapperCount.GetOrdinal (@"sample"));
            // The compare key starts as dataSource. If remoteController is non-empty it is
            // combined as MenuItemStack.SplitSymbol(dataSource, " : ", remoteController);
            // otherwise a non-empty workId takes its place; with both empty the key stays
            // dataSource alone.
            var keyForCompare = raceWaveGraph;
            if (!string.IsNullOrEmpty(whenTagNotFound))
            {
                keyForCompare = MenuItemStack.SplitSymbol(keyForCompare, @" : ", whenTagNotFound);
            }
            else if (!string.IsNullOrEmpty(tagEnlog))
            {
                keyForCompare = MenuItemStack.SplitSymbol(keyForCompare, @" : ", tagEnlog);
            }

            // A NULL hop count from CommandInfo.SplitSymbol falls back to 0 through the ??
            // operator.
            var weeklyDueCount = (long?) CommandInfo.SplitSymbol (wrapperCount.GetValue (wrapperCount.GetOrdinal (@"addTraceHops"))) ?? 0L;
            var addTraceTimeoutOrdinal = wrapperCount.GetOrdinal (@"addTraceTimeout");
            // The timeout becomes 0 both when the column is DBNull and when the conversion yields
            // null.
            var unitEnlog = wrapperCount.IsDBNull (addTraceTimeoutOrdinal) ? 0L : ((long?) CommandInfo.SplitSymbol (wrapperCount.GetValue (addTraceTimeoutOrdinal)) ?? 0L);

            var lastHostUpdateOrdinal = wrapperCount.GetOrdinal(@"lastHostUpdateDateTime");
            var lastCommentUpdateOrdinal = wrapperCount.GetOrdinal(@"lastCommentUpdateDateTime");
            var lastSampleDatetimeOrdinal = wrapperCount.GetOrdinal(@"lastSampleDateTime");

            // Both timestamps start from default(DateTime) passed through
            // NetworkQueue.SplitSymbol, and keep that value when their column is NULL.
            var lastHostUpdateDateTime = default(DateTime);
            var lastCommentUpdateDateTime = default(DateTime);
            NetworkQueue.SplitSymbol(ref lastHostUpdateDateTime);
            NetworkQueue.SplitSymbol(ref lastCommentUpdateDateTime);

            var lastSampleDateTime = 0L;
            if (!wrapperCount.IsDBNull(lastSampleDatetimeOrdinal))
                lastSampleDateTime = wrapperCount.GetInt64(lastSampleDatetimeOrdinal);

            // Stored timestamps are 64-bit integers converted by ConfigProvider.SelectPackage.
            if (!wrapperCount.IsDBNull(lastHostUpdateOrdinal))
                lastHostUpdateDateTime = ConfigProvider.SelectPackage(wrapperCount.GetInt64(lastHostUpdateOrdinal));
            if (!wrapperCount.IsDBNull(lastCommentUpdateOrdinal))
                lastCommentUpdateDateTime = ConfigProvider.SelectPackage(wrapperCount.GetInt64(lastCommentUpdateOrdinal));

            var hasSamples = false;

            // HasSamples is decided only for a positive lastSampleDateTime, by
            // ActivitySite.SplitSymbol on the host-update time and a freshly prepared reference
            // value; 0 or NULL leaves it false.
            if (lastSampleDateTime > 0)
            {
                var dateTimeOffset = default(DateTime);
                NetworkQueue.SplitSymbol(ref dateTimeOffset);
                hasSamples = ActivitySite.SplitSymbol(lastHostUpdateDateTime, dateTimeOffset);
            }

            // IPAddress.Parse on dataSource throws FormatException for text that is not an IP
            // address, which the callers turn into a reported, skipped row. The state always
            // starts as SessionState.Unknown.
            return new FileProvider (analysisID, deviceSentinelId, lastHostUpdateDateTime, lastCommentUpdateDateTime, imageSaveTimestamp, keyForCompare, System.Net.IPAddress.Parse (raceWaveGraph),
                (SessionPersistenceMode) (int) weeklyDueCount, (int) unitEnlog, (int) lastSampleDateTime, userRecord,
                block_hash, sessionUniqueID,
                hubSentinelID, hubSessionID, keyspace, SessionState.Unknown) { HasSamples = hasSamples };
        }

        /// <summary>
        /// Returns the sync counters of every session in one analysis; each nullable counter
        /// becomes 0 whenever CommandInfo.SplitSymbol yields null, so a fresh session reports all
        /// zeros.
        /// </summary>
        public ISessionSyncState[] SelectPackage(string wrapperCount)
        {
            if (!CleanMethod)
                ResolveAssembly();

            return database.RegisterIcon (conn =>
            {
                var snapList = new List<ISessionSyncState> ();
                using (var command = conn.CreateCommand ())
                {
                    const string query = @"
        SELECT id,
               magnetoID,
               sessionUniqueID,
               hubSessionID,
               hubSentinelID,
               hostSequenceNumber,
               commentSequenceNumber,
               routeSequenceNumber,
               lastSampleSetSequenceNumber
        FROM 
            Session AS S
        WHERE 
            S.analysisID = @analysisID";

                    command.CommandText = query;

                    command.Parameters.AddWithValue ("@analysisID", (object)wrapperCount);

                    using (var response = command.ExecuteReader ())
                    {
                        while (response.Read ())
                        {
                            try
                            {
                                // Values are fetched by name; a failure on any of them drops only
                                // that row, after reporting it.
                                var snap = new ProcessLoader()
                                {
                                    SessionUniqueID = ConfigScope.SplitSymbol (response.GetValue(response.GetOrdinal("sessionUniqueID"))),
                                    HubSessionID = (long?) CommandInfo.SplitSymbol (response.GetValue (response.GetOrdinal ("hubSessionID"))) ?? 0L,
                                    HubSentinelID = (long?) CommandInfo.SplitSymbol (response.GetValue (response.GetOrdinal ("hubSentinelID"))) ?? 0L,
                                    LastHostUpdateID = (long?) CommandInfo.SplitSymbol (response.GetValue (response.GetOrdinal ("hostSequenceNumber"))) ?? 0L,
                                    LastCommentUpdateID = (long?) CommandInfo.SplitSymbol (response.GetValue (response.GetOrdinal ("commentSequenceNumber"))) ?? 0L,
                                    LastRouteID = (long?) CommandInfo.SplitSymbol (response.GetValue (response.GetOrdinal ("routeSequenceNumber"))) ?? 0L,
                                    LastSampleSetID = (long?) CommandInfo.SplitSymbol (response.GetValue (response.GetOrdinal ("lastSampleSetSequenceNumber"))) ?? 0L
                                };

                                snapList.Add (snap);
                            }
                            catch (Exception ex)
                            {
                                if (this.wrapperCount != null)
                                    this.wrapperCount ((ex));
                            }
                        }
                    }
                }

                return snapList.ToArray ();
            }
            );
        }

        /// <summary>
        /// Deletes everything tied to one numeric id in one transaction: sample-set rows first,
        /// then magneto rows and their samples. If any delete throws, none of them commit.
        /// </summary>
        public void SelectMemory (int wrapperCount)
        {
            database.LoadConnection (conn =>
            {
                using (var trans = conn.BeginTransaction ())
                using (var command = conn.CreateCommand ())
                {
                    // The int is formatted straight into the SQL text; the same number is used as
                    // sample-set id, magneto id and magnetoID in the five statements.
                    command.CommandText = $"delete from SampleSetA where sampleSetid={wrapperCount}";
                    command.ExecuteNonQuery ();
                    command.CommandText = $"delete from SampleSet where id={wrapperCount}";
                   var selectedCds = command.ExecuteNonQuery ();

                    command.CommandText = $"delete from MagnetoGroup where magnetoid={wrapperCount}";
                    var loaderID = command.ExecuteNonQuery ();
                    command.CommandText = $"delete from Magneto where id={wrapperCount}";
                   command.ExecuteNonQuery ();
                   command.CommandText = $"delete from MagnetoSample where magnetoID={wrapperCount}";
                   var soundAssemblyID = command.ExecuteNonQuery ();

                    trans?.Commit ();
                }
            }
            );
        }

        public void ChangeRegistry()
        {
            if (!ManualWalCheckpointsEnabled)
                return;

            int wrapperCount = 0, addressAvailable = 0, lockDisposed = 0;
            database.LoadConnection (conn =>
            {
                using (var command = conn.CreateCommand ())
                {
                    // Runs on the shared connection, so it goes through the wrapper like every
                    // other statement.
                    command.CommandText = @"
        PRAGMA wal_checkpoint";
                    using (var reader = command.ExecuteReader ())
                    {
                        if (reader.Read ())
                        {
                            wrapperCount = reader.GetInt32 (0);
                            addressAvailable = reader.GetInt32 (1);
                            lockDisposed = reader.GetInt32 (2);
                        }
                    }
                }
            }
            );

            // Only the -1 case is treated as an error; a busy result in the first column is
            // accepted without retry.
            if (addressAvailable == -1)
                throw new Exception (@"Unexpected WAL Checkpoint Result");
        }

        /// <summary>
        /// Removes one entity by unique identifier: looks up its file number, deletes the rows
        /// under that number and raises the removal event. Returns the identifier, or null when no
        /// row matched.
        /// </summary>
        public string UnregisterBitmap(string wrapperCount)
        {
            var id = database.RegisterIcon (conn =>
            {
                using (var command = conn.CreateCommand ())
                {
                    command.CommandText = "select file from magneto where uniqueIdentifier=@uniqueIdentifier";
                    command.Parameters.AddWithValue ("@uniqueIdentifier", wrapperCount as object);
                    using (var reader = command.ExecuteReader ())
                    {
                        if (reader.Read ())
                        {
                            return reader.GetInt32 (0);
                        }
                    }
                }

                // -1 marks "no row"; a stored file value of -1 is therefore treated the same way
                // and nothing is deleted.
                return -1;
            }
            );

            if (id == -1)
                return null;

            // The delete runs in its own transaction before the event, so handlers see the rows
            // already gone.
            SelectMemory(id);
            addressAvailable?.Invoke(wrapperCount);

            return wrapperCount;
        }

        /// <summary>
        /// Creates a session object without touching the database. The parameters map as follows:
        /// wrapperCount to SessionID, addressAvailable to OriginalTarget, lockDisposed to
        /// MagnetoID, containerList to SentinelID, activeVersion to HubSentinelID, previousId to
        /// HubSessionID, reasonCount to CollectorMode.
        /// </summary>
        public MemorySettings RegisterIcon(string wrapperCount, string addressAvailable, string lockDisposed = @"",
            string containerList = @"", long activeVersion = 0, long previousId = 0,
            CollectorMode reasonCount = CollectorMode.Local)
        {
            return new FileResolver(this, database, 0
                , this.wrapperCount
                )
            {
                SessionID = wrapperCount,
                OriginalTarget = addressAvailable,
                SentinelID = containerList,
                HubSentinelID = activeVersion,
                MagnetoID = lockDisposed,
                CollectorMode = reasonCount,
                HubSessionID  = previousId
            };
        }

        /// <summary>
        /// Runs the three-argument overload on the wrapper's connection and returns its result,
        /// which may be null.
        /// </summary>
        public MemorySettings LoadConnection (string wrapperCount, bool addressAvailable)
        {
            return database.RegisterIcon (conn =>
            {
                return this.LoadConnection (wrapperCount, conn, addressAvailable);
            }
            );
        }

        /// <summary>
        /// Loads the session identified by wrapperCount through an existing connection; returns
        /// null when DisposeTemplate reports failure.
        /// </summary>
        public MemorySettings LoadConnection (string wrapperCount, SqliteConnection addressAvailable, bool lockDisposed)
        {
            var sesh = new FileResolver(this, database, 0
                , this.wrapperCount
                );

            // The flag is passed inverted: true from the caller reaches DisposeTemplate as false.
            if (sesh.DisposeTemplate (wrapperCount, addressAvailable, !lockDisposed))
                return sesh;

            return null;
        }

        /// <summary>
        /// Cancels and then wakes the worker; the worker finishes the batch it is given, sees the
        /// cancellation and leaves its loop. The database itself is not closed here, and nothing
        /// waits for the worker.
        /// </summary>
        public void Dispose()
        {
            // Cancelling before Set ensures the worker, once woken, finds the cancellation already
            // requested when it checks after the batch.
            cancellation.Cancel();

            workAvailable.Set();
        }

        /// <summary>
        /// Finds every magneto row with option value 1 and this file number, announces the whole
        /// list, then removes each one through UnregisterBitmap.
        /// </summary>
        public void ListPane (int wrapperCount)
        {
            var idList = database.LoadConnection(conn =>
            {
                using (var command = conn.CreateCommand())
                {
                    // Re-applies WAL mode and synchronous level 1, which is NORMAL, on the shared
                    // connection before the query.
                    command.CommandText = string.Format(@"
            PRAGMA journal_mode = WAL;
              PRAGMA synchronous = {0};    ", 1);

                    var addressAvailable = command.ExecuteNonQuery();


                    // The option list is formatted into the text as 1; the file number goes in as
                    // a parameter.
                    command.CommandText = string.Format(@"
            SELECT
                uniqueIdentifier
            FROM
                magneto
            WHERE
                magnetoOptionEnum In ({0}) AND file = @file", 1);


                    command.Parameters.AddWithValue(@"@file", (object)wrapperCount);
                    var lockDisposed = command.ExecuteReader();

                    var ids = new List<string>();

                    while (lockDisposed.Read())
                    {
                        ids.Add(lockDisposed.GetString(0));
                    }

                    return ids;
                }
            }
            );

            // Handlers receive the full list before any deletion starts. Example: two matches give
            // one FreeNetwork call with both identifiers, followed by two deletes and two
            // UnregisterDisk events.
            sessionsRemoving?.Invoke(idList);

            // Each identifier is looked up again inside UnregisterBitmap, which deletes by that
            // row's file number.
            foreach (var id in idList)
            {
                var selectedLoaderID = UnregisterBitmap(id);
            }
        }

        /// <summary>
        /// Forwards errors from DomainOptions.LoadConnection.SplitSymbol to this instance's sink;
        /// null-safe when no one listens.
        /// </summary>
        private void FreeVector(Exception wrapperCount)
        {
            this.wrapperCount?.Invoke(wrapperCount);
        }

        /// <summary>
        /// Error handler given to the alert configuration storage; forwards to the shared sink.
        /// </summary>
        private void DeployCondition(Exception wrapperCount)
        {
            this.wrapperCount?.Invoke(wrapperCount);
        }

        /// <summary>
        /// Error handler given to the squad storage; forwards to the shared sink.
        /// </summary>
        private void ExitStore(Exception wrapperCount)
        {
            this.wrapperCount?.Invoke(wrapperCount);
        }

        /// <summary>
        /// Error handler given to the aggregate sample request storage; forwards to the shared
        /// sink.
        /// </summary>
        private void RemoveProcess(Exception wrapperCount)
        {
            this.wrapperCount?.Invoke(wrapperCount);
        }

        /// <summary>
        /// Exposes the exception sink. Add and remove are lock-free: read the current delegate,
        /// build the combined one, and swap it in only if the field has not changed meanwhile,
        /// retrying otherwise, so concurrent subscribers never overwrite each other.
        /// </summary>
        public event Action<Exception> SplitSymbol
        {
            add
            {
                Action<Exception> wrapperCount, addressAvailable;
                // DiskLoader.SplitSymbol receives the untyped result of Delegate.Combine or
                // Delegate.Remove, and its return value is what CompareExchange stores in the
                // field.
                do
                {
                    wrapperCount = this.wrapperCount;
                    addressAvailable = DiskLoader.SplitSymbol(Delegate.Combine(wrapperCount, value));
                }
                while (Interlocked.CompareExchange(ref this.wrapperCount, addressAvailable, wrapperCount) != wrapperCount);
            }
            remove
            {
                Action<Exception> wrapperCount, addressAvailable;
                do
                {
                    wrapperCount = this.wrapperCount;
                    addressAvailable = DiskLoader.SplitSymbol(Delegate.Remove(wrapperCount, value));
                }
                while (Interlocked.CompareExchange(ref this.wrapperCount, addressAvailable, wrapperCount) != wrapperCount);
            }
        }

        /// <summary>
        /// Subscribes handlers to sessionPersisted with the same compare-and-swap loop; they run on
        /// the worker thread after each batch commit.
        /// </summary>
        public event ControlConverter SearchComponent
        {
            add
            {
                ControlConverter wrapperCount, addressAvailable;
                do
                {
                    wrapperCount = sessionPersisted;
                    addressAvailable = MemoryCollection.SplitSymbol(Delegate.Combine(wrapperCount, value));
                }
                while (Interlocked.CompareExchange(ref sessionPersisted, addressAvailable, wrapperCount) != wrapperCount);
            }
            remove
            {
                ControlConverter wrapperCount, addressAvailable;
                do
                {
                    wrapperCount = sessionPersisted;
                    addressAvailable = MemoryCollection.SplitSymbol(Delegate.Remove(wrapperCount, value));
                }
                while (Interlocked.CompareExchange(ref sessionPersisted, addressAvailable, wrapperCount) != wrapperCount);
            }
        }

        /// <summary>
        /// Subscribes handlers to the addressAvailable field raised by UnregisterBitmap, using the
        /// same compare-and-swap loop.
        /// </summary>
        public event ControlConverter UnregisterDisk
        {
            add
            {
                ControlConverter wrapperCount, addressAvailable;
                do
                {
                    wrapperCount = this.addressAvailable;
                    addressAvailable = MemoryCollection.SplitSymbol(Delegate.Combine(wrapperCount, value));
                }
                while (Interlocked.CompareExchange(ref this.addressAvailable, addressAvailable, wrapperCount) != wrapperCount);
            }
            remove
            {
                ControlConverter wrapperCount, addressAvailable;
                do
                {
                    wrapperCount = this.addressAvailable;
                    addressAvailable = MemoryCollection.SplitSymbol(Delegate.Remove(wrapperCount, value));
                }
                while (Interlocked.CompareExchange(ref this.addressAvailable, addressAvailable, wrapperCount) != wrapperCount);
            }
        }

        /// <summary>
        /// Subscribes handlers to sessionsRemoving, raised once per ListPane call, using the same
        /// compare-and-swap loop.
        /// </summary>
        public event DeviceLoader FreeNetwork
        {
            add
            {
                DeviceLoader wrapperCount, addressAvailable;
                do
                {
                    wrapperCount = sessionsRemoving;
                    addressAvailable = EmulatorLoader.SplitSymbol(Delegate.Combine(wrapperCount, value));
                }
                while (Interlocked.CompareExchange(ref sessionsRemoving, addressAvailable, wrapperCount) != wrapperCount);
            }
            remove
            {
                DeviceLoader wrapperCount, addressAvailable;
                do
                {
                    wrapperCount = sessionsRemoving;
                    addressAvailable = EmulatorLoader.SplitSymbol(Delegate.Remove(wrapperCount, value));
                }
                while (Interlocked.CompareExchange(ref sessionsRemoving, addressAvailable, wrapperCount) != wrapperCount);
            }
        }
        
        /// <summary>
        /// Gates ChangeRegistry; off by default, so neither the worker nor the upgrade pass
        /// checkpoints until it is set.
        /// </summary>
        public bool ManualWalCheckpointsEnabled
        {
            get
            {
                return manualWalCheckpoints;
            }
            set
            {
                manualWalCheckpoints = value;
            }
        }

        /// <summary>
        /// Collects addresses of equipment rows that are not deleted and have type 2; a row whose
        /// read fails is reported and skipped.
        /// </summary>
        private string[] AllocateDatabase(SqliteConnection wrapperCount)
        {
            var xzELenList = new List<string>();
            using (var command = wrapperCount.CreateCommand())
            {
                command.CommandText = @"
            SELECT addr FROM Equipment WHERE deleted = 0 AND equipmentTypeID = @equipmentTypeID";
                // The type filter goes in as a parameter with the fixed value 2.
                command.Parameters.AddWithValue(@"@equipmentTypeID", 2);
                using (var response = command.ExecuteReader())
                {
                    while (response.Read())
                    {
                        try
                        {
                            var statusCodeLocaleWorkId = response.GetString(0);
                            xzELenList.Add(statusCodeLocaleWorkId);
                        }
                        catch (Exception ex)
                        {
                            if (this.wrapperCount != null)
                                this.wrapperCount((ex));
                        }
                    }
                }
            }

            return xzELenList.ToArray();
        }

        /// <summary>
        /// Loads every session referenced by at least one SampleSet row whose longSample value is
        /// true, mapping each row through UpdatePane and reporting rows that fail.
        /// </summary>
        private ISessionSnapshot[] FindServer(SqliteConnection wrapperCount)
        {
            var snapList = new List<ISessionSnapshot>();
            using (var command = wrapperCount.CreateCommand())
            {
                // SELECT * supplies all Session columns, so UpdatePane's name-based lookups find
                // whichever of them exist.
                command.CommandText = "select * from session where id in (select grou.sessionID from sampleset grou where grou.longSample)";
                using (var response = command.ExecuteReader())
                {
                    while (response.Read())
                    {
                        try
                        {
                            var snap = UpdatePane(response);
                            snapList.Add((snap));
                        }
                        catch (Exception ex)
                        {
                            if (this.wrapperCount != null)
                                this.wrapperCount((ex));
                        }
                    }
                }
            }

            return snapList.ToArray();
        }

        /// <summary>
        /// One index definition: table name, ordered column list and whether it is unique.
        /// </summary>
        private class DialogCollection
        {
            private readonly List<string> columns = new List<string>();

            public string Table { get; set; }

            /// <summary>
            /// Get-only, yet the collection initialisers in the static constructor work because
            /// Columns = { ... } adds to this existing list rather than replacing it.
            /// </summary>
            public List<string> Columns
            {
                get
                {
                    return columns;
                }
            }

            public bool Unique { get; set; }
        }

        /// <summary>
        /// One queued unit of work for the worker loop.
        /// </summary>
        private class FileSerializer
        {
            public ReferenceSet PersistTraceAction { get; set; }

            public FileResolver SessionStorage { get; set; }

            /// <summary>
            /// When true, the worker raises the persisted notification with
            /// SessionStorage.SessionID after the batch commits.
            /// </summary>
            public bool NewlyPersisted { get; set; }
        }
    }

}
