using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    /// <summary>
    /// The long-lived connection of the session database.
    /// </summary>
    public class DockingPaneConverter : SqliteConnection
    {
        public DockingPaneConverter(string connectionString) : base(connectionString)
        {
        }
    }
}
