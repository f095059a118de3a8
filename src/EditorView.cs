/*
 * Defines ISessionDatabase, the disposable top-level store that opens, creates, lists, sizes and
 * deletes sessions and exposes alert and squad storage. It also defines IAlertConfigStorage, which
 * saves and deletes alert bundles, bindings, alerts, conditions and actions and keeps a log of
 * entries. The rest is static holder slots for a database instance, comments, a property, a writer
 * and a dock layout, plus an async exception-report delegate.
 */
namespace IxdaRex
{
	internal sealed class DomainListDeviceStream
	{
		internal static IxdaRex.WPF.HopRow Value;
	}

	internal sealed class DomainScope
	{
		internal static Seldevel.Model.IHostStatDef Value;
	}

	internal sealed class BitmapResolver
	{
		internal static System.Collections.Generic.List<int> Value;
	}

	internal sealed class AssistantStackDeviceStream
	{
		internal static System.Collections.Generic.List<System.Tuple<Seldevel.Alerts.Alert, IxdaRex.WPF.LegacyMigrations.LegacyAlertSettings.Alert>> Value;
	}

	internal sealed class ConditionSet
	{
		internal static Seldevel.Model.IComment Value;
	}

	internal sealed class FileDictionaryDeviceStream
	{
		internal static Seldevel.Controller.SentinelInfoWithSessionCounts Value;
	}

	internal sealed class DockingPaneDeviceStream
	{
		internal static System.Reflection.PropertyInfo Value;
	}

	internal sealed class DockingPaneServiceDeviceStream
	{
		/// <summary>
		/// StreamWriter buffers its output and is IDisposable; this holder has no flush or dispose
		/// logic, so whoever assigns it owns flushing and disposal.
		/// </summary>
		internal static System.IO.StreamWriter Value;
	}

	internal sealed class DockingPaneStream
	{
		internal static ActiproSoftware.Windows.Controls.Docking.Serialization.XmlDockSiteLayout Value;
	}

	internal sealed class CommandHelper
	{
		internal static StoreStream Value;
	}

	/// <summary>
	/// Extends IDisposable, so a using block or an explicit Dispose call ends its lifetime; Error
	/// passes exceptions to subscribers as Action&lt;Exception&gt; events.
	/// </summary>
	public interface ISessionDatabase : System.IDisposable
	{
		event System.Action<System.Exception> Error;
		ISessionStore OpenSession(string sessionId, bool readOnly);
		/// <summary>
		/// Only sessionId and target are required; the magneto, sentinel and hub IDs and the
		/// collector mode fall back to their declared defaults, with the mode defaulting to
		/// CollectorMode.Local.
		/// </summary>
		ISessionStore CreateSession(string sessionId, string target, string magnetoId = "", string sentinelId = "", long hubSessionId = 0L, long hubSentinelId = 0L, Seldevel.Controller.CollectorMode mode = Seldevel.Controller.CollectorMode.Local);
		Seldevel.Persistence.ISessionSnapshot[] GetSessionSnapshots();
		long GetSessionSize(string sessionId);
		Seldevel.Persistence.ISessionSyncState[] GetSyncStates(string magnetoId);
		/// <summary>
		/// This overload of GetSessionSnapshots is narrowed to one sentinel ID.
		/// </summary>
		Seldevel.Persistence.ISessionSnapshot[] GetSessionSnapshots(string sentinelId);
		bool CheckIntegrity();
		DatabaseFactory GetSessionInfo(string sessionId);
		/// <summary>
		/// Keyed by the numeric ISessionStore.DbID, unlike the string session IDs that the other
		/// members take.
		/// </summary>
		void DeleteSession(int dbId);
		string GetSetting(string key);
		IAlertConfigStorage AlertConfigStorage
		{
			get;
		}

		ISquadStorage SquadStorage
		{
			get;
		}

		ResourceSerializer AggregateSampleRequests
		{
			get;
		}

		event StoreProvider SessionAdded;
		event StoreProvider SessionRemoved;
		event OutlineInvoker SessionUpdated;
		string[] GetSessionIds();
		/// <summary>
		/// Takes a callback for opened SqliteConnections, earlier trim info, and a flag for schema
		/// upgrade.
		/// </summary>
		void Initialize(ConnectionOpenedHandler connectionOpened, ProcessStack previousTrimInfo, bool upgradeSchema);
	}

	internal sealed class FormToken
	{
		internal static ISessionDatabase Value;
	}

	internal sealed class BuilderSettings
	{
		internal static System.Collections.Generic.List<Seldevel.Model.IComment> Value;
	}

	internal sealed class ContextFactory
	{
		internal static System.Net.IPAddress Value;
	}

	public interface IAlertConfigStorage
	{
		/// <summary>
		/// The Save methods take whole config objects, while the Delete methods take only a string
		/// id.
		/// </summary>
		void SaveBundle(Seldevel.Alerts.AlertComponentConfigBundle bundle);
		void SaveHostMaskBinding(Seldevel.Alerts.HostMaskAlertBinding binding);
		void SaveSessionHostBinding(Seldevel.Alerts.SessionHostAlertBinding binding);
		void SaveAlert(Seldevel.Alerts.AlertConfig alert);
		void SaveCondition(Seldevel.Alerts.AlertConditionConfig condition);
		void SaveAction(Seldevel.Alerts.AlertActionConfig action);
		void DeleteHostMaskBinding(string id);
		void DeleteSessionHostBinding(string id);
		void DeleteAlert(string id);
		void DeleteCondition(string id);
		void DeleteAction(string id);
		Seldevel.Alerts.AlertConfigCollections LoadAll();
		/// <summary>
		/// maxEntries is passed with each entry, so the cap can differ from call to call.
		/// </summary>
		void AddLogEntry(Seldevel.Alerts.AlertLogEntry entry, int maxEntries);
		System.Collections.Generic.IEnumerable<Seldevel.Alerts.AlertLogEntry> GetLogEntries();
	}

	/// <summary>
	/// Returns a Task, so callers can await the report as it finishes or fails.
	/// </summary>
	public delegate System.Threading.Tasks.Task ExceptionReporter(Seldevel.ExceptionManagement.ExceptionBundle exBundle);
}
