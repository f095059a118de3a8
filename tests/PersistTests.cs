using System.IO;
using System.Net;
using IxdaRex;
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
                        // The table as ProcessStack reads it back; the program's own schema is hidden SQL.
                        command.CommandText = "CREATE TABLE Hosts(_ID INTEGER PRIMARY KEY, SessionID INTEGER, IP TEXT, HostName TEXT, Description TEXT, HostID INTEGER, UpdateNumber INTEGER)";
                        command.ExecuteNonQuery();
                    }
                });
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
            }
            SqliteConnection.ClearAllPools();
            File.Delete(path);
        }

        /// <summary>
        /// A session's first save (ProcessStack.ClearOutline: session row, target host) and its
        /// reopening by id (EnablePlugin), through the literal SQL of ProcessStack.
        /// </summary>
        [Fact]
        public void ASessionIsStoredAndReopenedByItsId()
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
                        // The tables as ProcessStack's literal SQL uses them; the program's own schema is hidden SQL.
                        command.CommandText = "CREATE TABLE Sessions(_ID INTEGER PRIMARY KEY, SessionID TEXT, SessionPersistenceMode INTEGER, OriginalTarget TEXT, DynamicDnsMode INTEGER, MagnetoID TEXT, SentinelID TEXT, HubSentinelID INTEGER, HubSessionID INTEGER, CollectorMode INTEGER, TargetHostDbID INTEGER);"
                            + "CREATE TABLE Hosts(_ID INTEGER PRIMARY KEY, SessionID INTEGER, IP TEXT, HostName TEXT, Description TEXT, HostID INTEGER, UpdateNumber INTEGER)";
                        command.ExecuteNonQuery();
                    }
                });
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
            }
            SqliteConnection.ClearAllPools();
            File.Delete(path);
        }
    }
}
