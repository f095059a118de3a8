/*
 * Declares the plain data types exchanged through the controller: result, session, event-argument
 * and sentinel-info classes. Each has auto-properties with public getters and setters and no
 * validation, so every field starts at its type default until a caller assigns it. Each class
 * except the last carries the same Remoting.ConstructClass attribute with ConstructType.All and
 * implements a matching interface. ClientSentinelInfo is the only class with behaviour: it copies
 * from a ClientSite and clones itself. ServerConnections closes the file as a named list type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using IxdaRex;
using Seldevel.Controller;

namespace Seldevel.Controller
{
	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class OpenSquadResult : IOpenSquadResult
	{
		public OpenSquadResultStatus Status
		{
			get;
			set;
		}
	}

	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class CollectorSessionData : ICollectorSessionData
	{
		public string CollectorID
		{
			get;
			set;
		}

		public string SessionID
		{
			get;
			set;
		}
	}

	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class TraceIntervalChangedArgs : ITraceIntervalChangedArgs
	{
		public string CollectorID
		{
			get;
			set;
		}

		public TimeSpan Interval
		{
			get;
			set;
		}
	}

	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class ConfigurationChangedArgs : IConfigurationChangedArgs
	{
		public string CollectorID
		{
			get;
			set;
		}

		public string ConfigurationID
		{
			get;
			set;
		}

		public string ConfigurationName
		{
			get;
			set;
		}
	}

	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class AggregationProcessState : IAggregationProcessState
	{
		public bool Started
		{
			get;
			set;
		}
	}

	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class MagnetoSentinelOnlineStatusChangedArgs : IMagnetoSentinelOnlineStatusChangedArgs
	{
		public string SentinelUniqueID
		{
			get;
			set;
		}

		public bool IsOnline
		{
			get;
			set;
		}
	}

	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class SentinelOfflineNotificationArgs : ISentinelOfflineNotificationArgs
	{
		/// <summary>
		/// Sentinel and session are identified here by long IDs, whereas CollectorSessionData uses
		/// string IDs and the online-status args use a string unique ID.
		/// </summary>
		public long SentinelID
		{
			get;
			set;
		}

		public long SessionID
		{
			get;
			set;
		}

		public string Message
		{
			get;
			set;
		}

		public bool IsConfigured
		{
			get;
			set;
		}
	}

	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class SentinelInfoWithSessionCounts : ISentinelInfoWithSessionCounts
	{
		public int AllSessions
		{
			get;
			set;
		}

		public int AssociatedSessions
		{
			get;
			set;
		}

		/// <summary>
		/// Info is not set by this class, so it stays null unless the creator assigns it;
		/// AllSessions and AssociatedSessions are independent ints with no rule tying one to the
		/// other.
		/// </summary>
		public ClientSentinelInfo Info
		{
			get;
			set;
		}
	}

	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class ClientSentinelInfo : IClientSentinelInfo
	{
		public string Name
		{
			get;
			set;
		}

		public long ID
		{
			get;
			set;
		}

		public string UniqueID
		{
			get;
			set;
		}

		public bool IsOnline
		{
			get;
			set;
		}

		public string SecurityKey
		{
			get;
			set;
		}

		/// <summary>
		/// Copies the five properties one to one. A null s throws NullReferenceException when s.ID
		/// is read, before any object is returned.
		/// </summary>
		public static ClientSentinelInfo FromSentinelInfo(ClientSite s)
		{
			return new ClientSentinelInfo
			{
				ID = s.ID,
				IsOnline = s.IsOnline,
				Name = s.Name,
				SecurityKey = s.SecurityKey,
				UniqueID = s.UniqueID
			};
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy; the five properties are strings, a long and a
		/// bool, so the copy shares no mutable objects with the original. The copy is passed to
		/// AspectCollection.ReduceMethod and that call's result is returned.
		/// </summary>
		public ClientSentinelInfo Clone()
		{
			return AspectCollection.ReduceMethod(MemberwiseClone());
		}
	}

	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class MagnetoConnectionChangedArgs : IMagnetoConnectionChangedArgs
	{
		public bool Connected
		{
			get;
			set;
		}
	}

	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class SentinelConnectionChangedArgs : ISentinelConnectionChangedArgs
	{
		public bool Connected
		{
			get;
			set;
		}
	}

	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class MagnetoClientConnectionChangedArgs : IMagnetoClientConnectionChangedArgs
	{
		/// <summary>
		/// State is a bare int; this class places no range on it.
		/// </summary>
		public int State
		{
			get;
			set;
		}
	}

	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class SentinelLndDeviceDataArgs : ISentinelLndDeviceDataArgs
	{
		public long SentinelID
		{
			get;
			set;
		}

		public string IP
		{
			get;
			set;
		}

		public string MacVendorInfo
		{
			get;
			set;
		}

		public string MacAddress
		{
			get;
			set;
		}

		public float ResponseLatency
		{
			get;
			set;
		}

		/// <summary>
		/// Both arrays stay null until assigned, and assigning stores the caller's array reference
		/// rather than a copy.
		/// </summary>
		public string[] DiscoveryProtocols
		{
			get;
			set;
		}

		public string[] Descriptions
		{
			get;
			set;
		}

		public string Hostname
		{
			get;
			set;
		}
	}

	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class MaghubProtocolConfiguredArgs : IMaghubProtocolConfiguredArgs
	{
		public bool SelfConfiguredMagneto
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Adds no members; every behaviour comes from List&lt;ServerConnection&gt;.
	/// </summary>
	public class ServerConnections : List<ServerConnection>
	{
	}
}
