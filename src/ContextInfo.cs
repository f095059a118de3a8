/*
 * Holds one shared static AssistantStack over SQLite connections, which stays null until assigned;
 * SQLiteConnection is an alias for Microsoft.Data.Sqlite's SqliteConnection.
 */
using SQLiteConnection = Microsoft.Data.Sqlite.SqliteConnection;
using System.Windows;
using System.Windows.Controls;

#pragma warning disable 649
#pragma warning disable 169

namespace IxdaRex {
    internal sealed class ContextInfo {
        internal static AssistantStack<SQLiteConnection> ServerContext;
    }
}
