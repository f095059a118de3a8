using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ActiproSoftware.Windows.Controls.Docking.Serialization;
using IxdaRex;
using IxdaRex.WPF;
using Seldevel.Controller;
using Microsoft.Data.Sqlite;
using Seldevel.Persistence;
using Xunit;

namespace IxdaRex.Tests
{
    public class PersistTests
    {
        /// <summary>
        /// Opens a session database file the way AspectFactory.BatchBuildDirectory does (provider,
        /// DockingPaneConverter, ToolboxAttribute), so it fails when SQLite's native library does
        /// not load under Mono (the dll map), and stores a host row through HostInsert.
        /// </summary>
        [Fact]
        public void SessionDatabaseOpensUnderMonoAndStoresAHost()
        {
            // The table as ProcessStack reads it back; the program's own schema is hidden SQL.
            WithTables("CREATE TABLE Hosts(_ID INTEGER PRIMARY KEY, SessionID INTEGER, IP TEXT, HostName TEXT, Description TEXT, HostID INTEGER, UpdateNumber INTEGER)", group =>
            {
                int id = group.UncheckGroup(c =>
                {
                    using (var insert = new HostInsert(c))
                    {
                        insert.SessionParam.Value = 3;
                        insert.IPParam.Value = "127.0.0.1";
                        insert.DNSParam.Value = "localhost";
                        insert.DescriptionParam.Value = "";
                        insert.HostIDParam.Value = 5;
                        insert.UpdateNumber.Value = 0L;
                        return insert.IncreaseActivity();
                    }
                });
                Assert.Equal(1, id);
                Assert.Equal("localhost", group.UpdateMemory(c =>
                {
                    using (var command = c.CreateCommand())
                    {
                        command.CommandText = "SELECT HostName FROM Hosts WHERE SessionID = 3";
                        return (string)command.ExecuteScalar();
                    }
                }));
            });
        }

        /// <summary>
        /// A session's first save (ProcessStack.ClearOutline: session row, target host) and its
        /// reopening by id (EnablePlugin), through the literal SQL of ProcessStack.
        /// </summary>
        [Fact]
        public void ASessionIsStoredAndReopenedByItsId()
        {
            WithTables(LiteralTables, group =>
            {
                var store = new AspectFactory(group);
                var session = new ProcessStack(store, group, 0, e => throw e) { SessionID = "trace-1", OriginalTarget = "localhost" };
                session.LoadPackage(SessionPersistenceMode.PersistLocally);
                var hosts = new Seldevel.Model.Hosts();
                hosts.SetTargetHost(hosts.GetOrAddHost("localhost", IPAddress.Loopback, ""));

                Assert.True(session.ClearOutline(new TreeNodeStream(), hosts));
                Assert.NotEqual(0, hosts.TargetHost.DbID);

                var reopened = new ProcessStack(store, group, 0, null);
                Assert.True(reopened.EnablePlugin("trace-1"));
                Assert.Equal(session.DbID, reopened.DbID);
                Assert.Equal(SessionPersistenceMode.PersistLocally, reopened.PersistenceMode);
                Assert.Equal("localhost", reopened.OriginalTarget);
                reopened.DeleteDevice();
            });
        }
        // The tables as the literal SQL of ProcessStack and its insert commands uses them; the
        // program's own schema is hidden SQL.
        const string LiteralTables = "CREATE TABLE Sessions(_ID INTEGER PRIMARY KEY, SessionID TEXT, SessionPersistenceMode INTEGER, OriginalTarget TEXT, DynamicDnsMode INTEGER, MagnetoID TEXT, SentinelID TEXT, HubSentinelID INTEGER, HubSessionID INTEGER, CollectorMode INTEGER, TargetHostDbID INTEGER);"
            + "CREATE TABLE Hosts(_ID INTEGER PRIMARY KEY, SessionID INTEGER, IP TEXT, HostName TEXT, Description TEXT, HostID INTEGER, UpdateNumber INTEGER);"
            + "CREATE TABLE PathHandle(_ID INTEGER PRIMARY KEY, Session INTEGER, Popularity INTEGER, RouteID INTEGER);"
            + "CREATE TABLE DataSetDetail(DataSetID INTEGER, HostID INTEGER, HopID INTEGER);"
            + "CREATE TABLE SampleSets(_ID INTEGER PRIMARY KEY, SessionID INTEGER, Route INTEGER, DateTime INTEGER, Latencies BLOB);"
            + "CREATE TABLE SessionComments(_ID INTEGER PRIMARY KEY, SessionID INTEGER, Timestamp INTEGER, Comment TEXT, CommentID INTEGER, UpdateNumber INTEGER, Deleted INTEGER)";

        /// <summary>
        /// Runs test on a session database file opened the way AspectFactory.BatchBuildDirectory does (provider,
        /// DockingPaneConverter, ToolboxAttribute), with the tables the given SQL makes.
        /// </summary>
        static void WithTables(string tables, Action<GroupAttribute<SqliteConnection>> test)
        {
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
            var path = Path.GetTempFileName();
            using (var connection = new DockingPaneConverter(new SqliteConnectionStringBuilder { DataSource = path }.ToString()))
            {
                connection.Open();
                GroupAttribute<SqliteConnection> group = new ToolboxAttribute(() => connection);
                group.UncheckGroup(c =>
                {
                    using (var command = c.CreateCommand())
                    {
                        command.CommandText = tables;
                        command.ExecuteNonQuery();
                    }
                });
                test(group);
            }
            SqliteConnection.ClearAllPools();
            File.Delete(path);
        }

        static long Scalar(GroupAttribute<SqliteConnection> group, string sql) => group.UpdateMemory(c =>
        {
            using (var command = c.CreateCommand())
            {
                command.CommandText = sql;
                return Convert.ToInt64(command.ExecuteScalar());
            }
        });

        /// <summary>
        /// A session's bulk save (ProcessStack.IncreaseActivity: hosts, the route with its hops,
        /// sample sets and comments in one transaction) through the literal SQL of its insert
        /// commands; a trace start is stored after a timeout set one interval before it.
        /// </summary>
        [Fact]
        public void ASessionsSamplesAreStoredWithATimeoutSetBeforeATraceStart()
        {
            WithTables(LiteralTables, group =>
            {
                var session = new ProcessStack(new AspectFactory(group), group, 0, e => throw e) { SessionID = "trace-2", OriginalTarget = "far" };
                var entities = new TreeNodeStream();
                var hosts = new Seldevel.Model.Hosts();
                var near = hosts.GetOrAddHost("near", IPAddress.Parse("198.51.100.1"), "");
                var far = hosts.GetOrAddHost("far", IPAddress.Parse("203.0.113.9"), "");
                hosts.SetTargetHost(far);
                var route = entities.Routes.LoadBitmap(new PartitionEventArgs(new[] { near, far }), out _);
                var start = new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc);
                foreach (var time in new[] { start, start.AddSeconds(10) })
                {
                    var sample = new MenuList(time == start, time, TimeSpan.FromSeconds(10), route) { IsComplete = true };
                    sample.HostLatencies.UncheckGroup(1, 1.5f);
                    sample.HostLatencies.UncheckGroup(2, 20f);
                    entities.SampleSets.DeleteDevice(sample);
                }
                entities.Comments.TestDirectory(start, "note");

                session.IncreaseActivity(entities, hosts, null);

                Assert.Equal(3, Scalar(group, "SELECT COUNT(*) FROM SampleSets WHERE SessionID = " + session.DbID));
                Assert.Equal(PluginLoader.ClearOutline(start.AddSeconds(-10)), Scalar(group, "SELECT MIN(DateTime) FROM SampleSets"));
                Assert.Equal(near.DbID, Scalar(group, "SELECT HostID FROM DataSetDetail WHERE HopID = 1 AND DataSetID = " + route.DbID));
                Assert.Equal(far.DbID, Scalar(group, "SELECT HostID FROM DataSetDetail WHERE HopID = 2 AND DataSetID = " + route.DbID));
                Assert.Equal(1, Scalar(group, "SELECT COUNT(*) FROM SessionComments WHERE Comment = 'note' AND SessionID = " + session.DbID));
                session.DeleteDevice();
            });
        }

        /// <summary>
        /// A trace's session saved through the remote API of the running service (SavePP2, written
        /// by FormLoader) and loaded back (LoadPP2). FormLoader writes the file's title from a hidden
        /// string (ImageStream 54567) while the reader wants the literal one, so reading the saved
        /// file stops at the title; LoadPP2 stops before the reader, at the Sentinel squad it asks
        /// to read the file (squads live in the session database, whose SQL is hidden).
        /// </summary>
        [Fact]
        public async Task ASessionSavedThroughTheRemoteApiStopsAtItsTitleWhenLoaded()
        {
            using (var service = await EngineService.Start())
            {
                var server = service.PingServer;
                var id = server.CreateNewTrace("127.0.0.1", IPAddress.Parse("127.0.0.1"), null, null, TimeSpan.FromMilliseconds(200), null, true);
                var collector = server.GetCollectorByID(id);
                for (int i = 0; i < 50 && float.IsNaN(collector.GetTargetHostAverageLatency(DateTime.MinValue, DateTime.MaxValue)); i++)
                    await Task.Delay(200);
                collector.Pause();

                // The samples as CSV, a line per hop: the one hop is the target.
                var csv = collector.GetCsvString(false, "u", -1, -1).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal("Time,Hop,IP,Name,Latency (ms)", csv[0]);
                Assert.True(csv.Length > 1);
                Assert.All(csv.Skip(1), line => Assert.Contains(",1,127.0.0.1,", line));

                var file = await server.SavePP2(id, default(DateTime), default(DateTime), -1, null);

                // The workspace archive: its state and each session's file.
                var squad = new Squad { Guid = Guid.NewGuid(), Description = "loopback" };
                var workspace = Path.Combine(service.DataFolder, "loopback.ppws");
                await WorkspaceState.Export(server, squad, new XmlDockSiteLayout(), workspace, null);
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(workspace))
                {
                    Assert.Contains(squad.Guid.ToString(), ZipFileExtensions.ReadEntryText(zip, "PPPlusWorkspace.json"));
                    var session = server.GetCollectorSessionData().Single().SessionID;
                    Assert.Equal(0xFF, ZipFileExtensions.ReadEntryBytes(zip, session + ".pp2")[0]);
                }
                server.CloseCollector(id);

                Assert.Equal(0xFF, file[0]);
                Assert.Equal(ImageStream.ReduceMethod(54567), System.Text.Encoding.ASCII.GetString(file, 1, ImageStream.ReduceMethod(54567).Length));
                var stop = Assert.ThrowsAny<Exception>(() => StreamEventArgs.ReduceMethod(new BinaryReader(new System.IO.MemoryStream(file)), out _, out _));
                Assert.Equal(ImageStream.ReduceMethod(54950), stop.Message);

                var progress = server.CreateProgressInfo();
                Assert.Null(await server.LoadPP2(file, progress.LoaderID, -1, true, null, "loopback"));
            }
        }
        /// <summary>
        /// A squad's workspace saved (Squad_{guid}.json in the data folder) and found again for
        /// the squad; a workspace file naming a type outside the layout is passed over.
        /// </summary>
        [Fact]
        public void AWorkspaceIsFoundAgainForItsSquad()
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-workspace-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(OptionsInfo.DataFolderVariable, dataFolder);
            try
            {
                var squad = new Squad { Guid = Guid.NewGuid(), Description = "office" };
                WorkspaceState.Save(new Squad { Guid = Guid.NewGuid(), Description = "other" }, new XmlDockSiteLayout());
                File.WriteAllText(Path.Combine(dataFolder, "user-data", "Workspaces", "Squad_foreign.json"),
                    "{\"SquadGuid\":\"" + squad.Guid + "\",\"Layout\":{\"$type\":\"System.IO.FileInfo, mscorlib\"}}");
                WorkspaceState.Save(squad, new XmlDockSiteLayout());

                var found = WorkspaceState.FindForSquad(squad);

                Assert.Equal("office", found.SquadDescription);
                Assert.NotNull(found.Layout);
            }
            finally
            {
                Environment.SetEnvironmentVariable(OptionsInfo.DataFolderVariable, null);
                Directory.Delete(dataFolder, true);
            }
        }

        [Fact]
        public void SpecialLatenciesReadBackFromTheirSessionFileCodes()
        {
            foreach (var special in new[] { NetworkSet.bal, NetworkSet.pathHandle, NetworkSet.userData, NetworkSet.versionLength })
                Assert.Equal(special, ToolboxScope.ClearTemplate(ToolboxScope.ClearOutline(special)));
        }

        /// <summary>
        /// Loading a stored session (ProcessStack.ReducePlugin) first reads the earliest and latest
        /// start of the sessions (GenerateConfig) through the literal SQL of ProcessStack.
        /// </summary>
        [Fact]
        public void TheEarliestAndLatestSessionStartsAreRead()
        {
            WithTables(LiteralTables + ";ALTER TABLE Sessions ADD COLUMN StartTime INTEGER", group =>
            {
                var session = new ProcessStack(new AspectFactory(group), group, 0, e => throw e) { SessionID = "trace-3", OriginalTarget = "localhost" };
                session.LoadPackage(SessionPersistenceMode.PersistLocally);
                var hosts = new Seldevel.Model.Hosts();
                hosts.SetTargetHost(hosts.GetOrAddHost("localhost", IPAddress.Loopback, ""));
                Assert.True(session.ClearOutline(new TreeNodeStream(), hosts));
                var first = new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc);
                Scalar(group, "UPDATE Sessions SET CollectorMode = 0, StartTime = " + PluginLoader.ClearOutline(first) + "; INSERT INTO Sessions(SessionID, CollectorMode, StartTime) VALUES ('trace-4', 0, " + PluginLoader.ClearOutline(first.AddHours(1)) + "); SELECT 0");

                DateTime start = default(DateTime), end = default(DateTime);
                group.UncheckGroup(c => session.GenerateConfig(out start, out end, c));

                Assert.Equal(first, start);
                Assert.Equal(first.AddHours(1), end);
                session.DeleteDevice();
            });
        }

        /// <summary>
        /// Loading sample sets by id (ProcessStack.SplitClient) while the session holds sample sets
        /// that none has been saved yet reads the range from the database; its query (ComponentProvider)
        /// is hidden SQL here, so the read stops at that statement.
        /// </summary>
        [Fact]
        public void SampleSetsAreLoadedByIdBeforeAnyIsSaved()
        {
            WithTables(LiteralTables, group =>
            {
                var session = new ProcessStack(new AspectFactory(group), group, 0, e => throw e) { SessionID = "trace-5", OriginalTarget = "localhost" };
                var entities = new TreeNodeStream();
                var hosts = new Seldevel.Model.Hosts();
                var route = entities.Routes.LoadBitmap(new PartitionEventArgs(new[] { hosts.GetOrAddHost("localhost", IPAddress.Loopback, "") }), out _);
                entities.SampleSets.DeleteDevice(new MenuList(true, DateTime.UtcNow, TimeSpan.FromSeconds(1), route) { IsComplete = true });

                Assert.Throws<SqliteException>(() => session.SplitClient(entities, hosts, 1, 10, -1));
                session.DeleteDevice();
            });
        }
    }
}
