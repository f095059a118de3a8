/*
 * Defines IConnectionAccess, a contract that lends a typed database connection to delegates
 * supplied by the caller, and a holder slot for a SQLite instance of it. The file also declares
 * other single-value static holders and delegates that deal in session sync states.
 */
namespace IxdaRex
{
	/// <summary>
	/// Callers never hold the connection themselves: each method hands it to the delegate, and the
	/// generic Read and Write overloads return whatever that delegate returns.
	/// </summary>
	public interface IConnectionAccess<TConnection> where TConnection : System.Data.IDbConnection
	{
		void Initialize(System.Action<TConnection> action);
		void Read(System.Action<TConnection> action);
		TResult Read<TResult>(System.Func<TConnection, TResult> func);
		TResult Write<TResult>(System.Func<TConnection, TResult> func);
		void Write(System.Action<TConnection> action);
	}

	internal sealed class DeploymentSettings
	{
		internal static IConnectionAccess<Microsoft.Data.Sqlite.SqliteConnection> Value;
	}

	internal sealed class DeploymentResolver
	{
		internal static Seldevel.Alerts.HostMaskAlertBinding Value;
	}

	internal sealed class DeviceContext
	{
		internal static QueueEventArgs Value;
	}

	internal sealed class DeviceLayout
	{
		internal static StreamScope Value;
	}

	public delegate void CallbackHandler();

	internal sealed class MenuCollection
	{
		internal static DialogToken Value;
	}

	internal sealed class MenuEditorDeviceStream
	{
		internal static MagHubShared.SessionSyncState.MagnetoSessionSyncState[] Value;
	}

	/// <summary>
	/// Maps a magneto unique ID string to an array of session sync states.
	/// </summary>
	public delegate MagHubShared.SessionSyncState.MagnetoSessionSyncState[] SyncStateProvider(string magnetoUniqueID);
}
