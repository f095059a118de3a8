/*
 * Holds one static shared store handle over SQLite connections, and declares a delegate that
 * receives only a sender.
 */
using System.Windows;
using System.Windows.Controls;

using SQLiteConnection = Microsoft.Data.Sqlite.SqliteConnection;

namespace IxdaRex
{
	internal sealed class Context
	{
		#region Static Storage Handlers
		internal static StoreInvoker<SQLiteConnection> fontList;
		#endregion
	}
	public delegate void Control(object sender);
}
