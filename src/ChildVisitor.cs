/*
 * Defines ISessionStore, the per-session contract that stores samples and partitions for a
 * collector and a set of hosts. It answers queries by index or by time window and raises events
 * when state changes, a sample is added or the store closes. The file also declares connection and
 * route delegates, and static holder slots for settings, sample arrays, routes and progress info.
 */
namespace IxdaRex
{
	public interface ISessionStore
	{
		event PaneLoader StateChanged;
		/// <summary>
		/// DbID is read-only while the string and hub IDs have setters, and
		/// ISessionDatabase.DeleteSession takes an int id rather than SessionID.
		/// </summary>
		int DbID
		{
			get;
		}

		string SessionID
		{
			get;
			set;
		}

		long HubSessionID
		{
			get;
			set;
		}

		string SentinelID
		{
			get;
			set;
		}

		long HubSentinelID
		{
			get;
			set;
		}

		string MagnetoID
		{
			get;
			set;
		}

		Seldevel.Controller.CollectorMode CollectorMode
		{
			get;
			set;
		}

		/// <summary>
		/// PersistenceMode and DynamicDnsMode have no setters, so they change only through
		/// SetPersistenceMode and SetDynamicDnsMode.
		/// </summary>
		Seldevel.Persistence.SessionPersistenceMode PersistenceMode
		{
			get;
		}

		event System.Action Closed;
		event System.Action<MenuList> SampleAdded;
		void SetPersistenceMode(Seldevel.Persistence.SessionPersistenceMode mode);
		bool HasData(TreeNodeStream collector, Seldevel.Model.Hosts hosts);
		Seldevel.Controller.DynamicDnsMode DynamicDnsMode
		{
			get;
		}

		void SetDynamicDnsMode(Seldevel.Controller.DynamicDnsMode mode);
		int AdHocLoadCycles
		{
			get;
		}

		string OriginalTarget
		{
			get;
			set;
		}

		void Load(TreeNodeStream collector, Seldevel.Model.Hosts hosts, Seldevel.Model.ProgressInfo progressInfo);
		void Flush();
		void SavePartition(PartitionEventArgs partition, TreeNodeStream collector, Seldevel.Model.Hosts hosts);
		/// <summary>
		/// One overload takes an explicit sample index; the other leaves the position to the
		/// implementation.
		/// </summary>
		void SaveSample(MenuList sample, TreeNodeStream collector, Seldevel.Model.Hosts hosts, long index);
		void SaveSample(MenuList sample, TreeNodeStream collector, Seldevel.Model.Hosts hosts);
		/// <summary>
		/// Selects samples by a start and end index with a maxHosts cap, and returns a plain array.
		/// </summary>
		MenuList[] GetSamples(TreeNodeStream collector, Seldevel.Model.Hosts hosts, long startIndex, long endIndex, int maxHosts);
		/// <summary>
		/// Selects samples by a DateTime window and returns an ArraySegment, which is a view of
		/// Count items starting at Offset in a backing array, so callers must start reading at
		/// Offset, not at zero.
		/// </summary>
		System.ArraySegment<MenuList> GetSamples(TreeNodeStream collector, Seldevel.Model.Hosts hosts, System.DateTime start, System.DateTime end);
		/// <summary>
		/// Reports the stored time span through two out parameters instead of a return value.
		/// </summary>
		void GetTimeRange(TreeNodeStream collector, Seldevel.Model.Hosts hosts, out System.DateTime start, out System.DateTime end);
		PartitionEventArgs GetPartition(TreeNodeStream collector, Seldevel.Model.Hosts hosts, long index);
		System.Collections.Generic.List<PartitionEventArgs> GetPartitions(TreeNodeStream collector, Seldevel.Model.Hosts hosts, int previousMaxHosts);
		/// <summary>
		/// Takes both the starting and the previous maxHosts for the window being overwritten.
		/// </summary>
		void Overwrite(TreeNodeStream collector, Seldevel.Model.Hosts hosts, System.DateTime overwriteStart, System.DateTime overwriteEnd, int startingMaxHosts, int previousMaxHosts);
		void UpdateHosts(Seldevel.Model.Hosts hosts);
		PartitionEventArgs GetPartition(TreeNodeStream collector, Seldevel.Model.Hosts hosts, System.DateTime start);
		void DeleteRange(TreeNodeStream collector, Seldevel.Model.Hosts hosts, System.DateTime start, System.DateTime end);
		void Attach(PaneHelper helper);
		void Trim(int maxSamples);
		void Close();
		void Delete();
		bool IsClosed
		{
			get;
		}

		void RemoveHost(AssistantDictionary host);
	}

	public delegate void RouteChangedHandler(Seldevel.Model.IRouteChangeEventArgs args);

	/// <summary>
	/// Receives a SqliteConnection; ISessionDatabase.Initialize takes one of these.
	/// </summary>
	public delegate void ConnectionOpenedHandler(Microsoft.Data.Sqlite.SqliteConnection connection);

	internal sealed class DeviceToken
	{
		internal static MetaUI.MetaSetting Value;
	}

	internal sealed class LineSite
	{
		internal static MetaUI.MetaSettings Value;
	}

	internal sealed class NetworkTokenDeviceStream
	{
		internal static MenuList[] Value;
	}

	internal sealed class MenuSerializerDeviceStream
	{
		internal static System.Collections.Generic.IEnumerator<MenuList> Value;
	}

	internal sealed class NodeProvider
	{
		internal static Seldevel.Model.RouteHosts Value;
	}

	internal sealed class NodeEditor
	{
		internal static Seldevel.Model.ProgressInfo Value;
	}

	internal sealed class ConnectionEditor
	{
		internal static Seldevel.Model.IProgressInfo Value;
	}
}
