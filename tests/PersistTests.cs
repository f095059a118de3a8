using System.IO;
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
    }
}
