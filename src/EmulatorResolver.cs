using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    /// <summary>
    /// Work that the session database's writer runs on its connection, inside its batch transaction.
    /// </summary>
    public delegate void EmulatorResolver(SqliteConnection connection);
}
