using System;
using System.Linq;
using System.Text;

using Seldevel.Model;

namespace IxdaRex
{
	/// <summary>Represents the data about stats to broadcast to the application.</summary>
	public class PartitionEventArgs
	{
		#region Member Fields
		private long dbID;
		private bool popularityUpdated;
		private int popularityIndex;
		private RouteHosts hosts;
		private bool isComplete;
		private System.Collections.Generic.Dictionary<int, ushort> hopNumbers;
		/// <summary>
		/// -1 means no route ID has been assigned yet.
		/// </summary>
		private long routeID = -1;
		#endregion

		#region Constructors
		/// <summary>Initializes a new instance of the <see cref="PartitionEventArgs"/> class.</summary>
		/// <remarks>Allocates the <see cref="Hosts"/> property.</remarks>
		public PartitionEventArgs()
		{
			Hosts = new RouteHosts();
		}

		/// <summary>Initializes a new instance of the <see cref="PartitionEventArgs"/> class.</summary>
		/// <param name="capacity">The initial size to allocate the <see cref="Hosts"/> property.</param>
		public PartitionEventArgs(int capacity)
		{
			Hosts = new RouteHosts(capacity);
		}

		/// <summary>Initializes a new instance of the <see cref="PartitionEventArgs"/> class.</summary>
		/// <param name="routeHosts">The active route host collection in use by the data store.</param>
		private PartitionEventArgs(RouteHosts routeHosts)
		{
			// The instance is shared, not copied. Changes made through this event's Hosts also
			// reach the data store.
			Hosts = routeHosts;
		}

		/// <summary>Initializes a new instance of the <see cref="PartitionEventArgs"/> class.</summary>
		/// <param name="initialHosts">The initial hosts.</param>
		/// <remarks>This should only be used for debugging, as the hop numbers will be indeterminate.</remarks>
		public PartitionEventArgs(AssistantDictionary[] initialHosts)
		{
			Hosts = new RouteHosts(initialHosts);
		}
		#endregion

		#region Fields
		/// <summary>Gets or sets the database ID for this route in debugger mode.</summary>
		/// <remarks>This is mostly used when playing back a route from the database to keep
		/// things straight.</remarks>
		public long DbID { get => dbID; set => dbID = value; }

		/// <summary>The <see cref="LiveView"/> assigned route ID (for saving into the database).</summary>
		public long RouteID { get => routeID; set => routeID = value; }
		#endregion

		#region Properties
		/// <summary>Gets a value indicating whether the
		/// <see cref="ReduceMethod"/> property has been updated.</summary>
		/// <value><c>true</c> if the <see cref="ReduceMethod"/> property has been updated; otherwise, <c>false</c>.</value>
		public bool PopularityUpdated
		{
			get => popularityUpdated;
			set => popularityUpdated = value;
		}

		/// <summary>Gets or sets the popularity of the route.</summary>
		/// <value>The popularity index of the route.</value>
		public int ReduceMethod
		{
			get => popularityIndex;
			set
			{
				if (popularityIndex != value)
				{
					popularityIndex = value;
					// don't bother resetting it
					PopularityUpdated = true;
				}
			}
		}

		/// <summary>Gets the statistics that were updated for this route.</summary>
		/// <remarks>The <see cref="AssistantDictionary"/>s cached here are attenuated to only the updated properties.
		/// Additionally, only the changed <see cref="AssistantDictionary"/>s for this route will be included in the collection.</remarks>
		/// Exception: if IsComplete = true, Hosts will have all routehosts
		public RouteHosts Hosts
		{
			get => hosts;
			private set => hosts = value;
		}

		/// <summary>Gets a value indicating whether the
		/// <see cref="Hosts"/> includes all the routehosts</summary>
		/// <value><c>true</c> if the <see cref="Hosts"/> property includes all routehosts; otherwise, <c>false</c>.</value>
		public bool IsComplete
		{
			get => isComplete;
			set => isComplete = value;
		}
		#endregion

		#region Methods
		/// <summary>Creates the event data from a LiveView's RouteHosts instance.</summary>
		/// <param name="source">The event data holding the route hosts instance from a LiveView.</param>
		/// <returns>A new instance of <see cref="PartitionEventArgs"/> containing a copy
		/// of the given <see cref="RouteHosts"/> instance.</returns>
		public static PartitionEventArgs UncheckGroup(PartitionEventArgs source) => new PartitionEventArgs(source.Hosts.Copy());

		/// <summary>Gets the hops between the trace route's start and the specified host.</summary>
		/// <param name="hostID">The host ID.</param>
		/// <param name="hopNumber">The host hop number.</param>
		/// <returns><c>true</c> if the hop number of the host was found; otherwise, <c>false</c>.</returns>
		public bool UpdateMemory(int hostID, out ushort hopNumber)
		{
			// In a partial update, the lookup goes straight to Hosts and nothing is cached.
			if (!IsComplete)
				return Hosts.TryGetHopNumber(hostID, out hopNumber);
			
			// The reverse map from host ID to hop number is built once, on the first call while
			// IsComplete is true. It is never rebuilt, so hosts added afterward or a later change
			// to IsComplete are not reflected. If two hops share a HostID, the hop enumerated last
			// wins.
			if (hopNumbers == null)
			{
				hopNumbers = new System.Collections.Generic.Dictionary<int, ushort>();
				foreach (var routeHost in Hosts)
					hopNumbers[routeHost.Value.HostID] = routeHost.Key;
			}
			return hopNumbers.TryGetValue(hostID, out hopNumber);
		}

		/// <summary>Gets the hashcode for this event.</summary>
		/// <returns>Hashcode equivalent to returning a hashcode for the <see cref="Hosts"/> property.</returns>
		public override int GetHashCode() => Hosts.GetHashCode();

		/// <summary>Converts this instance to a string representation.</summary>
		/// <returns>System.String.</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			var _ = builder.AppendFormat(ImageStream.ReduceMethod(59356), RouteID);
			return builder.ToString();
		}
		#endregion
	}
}
