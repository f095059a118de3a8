using System.IO;
using IxdaRex;
using Microsoft.Data.Sqlite;
using Seldevel.Persistence;
using Xunit;

namespace IxdaRex.Tests
{
    public class PersistTests
    {
        [Fact]
        public void HostInsertStoresAHostRowAndReturnsItsRowId()
        {
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
            var path = Path.GetTempFileName();
            var group = new DockingPaneManager(new SqliteConnectionStringBuilder { DataSource = path }.ToString());
            group.UncheckGroup(connection =>
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "CREATE TABLE Hosts(_ID INTEGER PRIMARY KEY, SessionID INTEGER, IP TEXT, HostName TEXT, Description TEXT, HostID INTEGER, UpdateNumber INTEGER)";
                    command.ExecuteNonQuery();
                }
            });
            int id = group.UncheckGroup(connection =>
            {
                using (var insert = new HostInsert(connection))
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
            File.Delete(path);
        }
    }
}
