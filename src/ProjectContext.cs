/*
 * Describes one discovered network device, keyed by a fixed IP address. It holds a MAC address,
 * vendor, latency, discovery protocols, descriptions and hostname. Each settable value has its own
 * change event, raised only when the setter decides the value changed. MAC, protocols and
 * descriptions also keep a precomputed display string. ReducePlugin returns a comparable value for
 * a chosen column, ToString formats all fields together, and IncreaseAddin produces a flat row of
 * strings with the latency last.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using Seldevel.NetworkDiscovery;

namespace IxdaRex
{
	public class ProjectContext
	{
		private readonly IPAddress ip;

		private readonly string ipString;

		private string macAddressString = string.Empty;

		private string macVendor = string.Empty;

		private Action macAddressChanged;

		private PhysicalAddress macAddress;

		private Action macVendorChanged;

		private Action latencyChanged;

		/// <summary>
		/// Starts as NaN until a latency is assigned. IncreaseAddin renders NaN as an empty string.
		/// </summary>
		private float latency = float.NaN;

		private Action protocolsChanged;

		private string[] protocols;

		private string protocolsString = string.Empty;

		private Action descriptionsChanged;

		private string[] descriptions;

		private string descriptionsString = string.Empty;

		private Action hostnameChanged;

		private string hostname = string.Empty;

		public IPAddress IP => ip;

		public string IPString => ipString;

		/// <summary>
		/// Raised after a new MAC address is stored. Like every event in this class, its accessors
		/// use a compare-exchange retry loop so concurrent subscribe and unsubscribe calls are not
		/// lost.
		/// </summary>
		public event Action ReduceMethod
		{
			add
			{
				Action action = macAddressChanged;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref macAddressChanged, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action action = macAddressChanged;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref macAddressChanged, value2, action2);
				}
				while (action != action2);
			}
		}

		public string MacAddressString
		{
			get
			{
				return macAddressString;
			}
			private set
			{
				macAddressString = value;
			}
		}

		public PhysicalAddress UncheckGroup
		{
			get
			{
				return macAddress;
			}
			set
			{
				// Equal addresses and null are both ignored, so the MAC can never be cleared back
				// to null. Each byte is formatted individually and joined with a separator, and
				// the string is updated before listeners run.
				if (macAddress != null && macAddress.Equals(value))
				{
					return;
				}
				if (value != null)
				{
					macAddress = value;
					MacAddressString = string.Join(ImageStream.ReduceMethod(8768), from d in macAddress.GetAddressBytes()
						select d.ToString(ImageStream.ReduceMethod(123493)));
					Action action = macAddressChanged;
					action?.Invoke();
				}
			}
		}

		public event Action UpdateMemory
		{
			add
			{
				Action action = macVendorChanged;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref macVendorChanged, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action action = macVendorChanged;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref macVendorChanged, value2, action2);
				}
				while (action != action2);
			}
		}

		public string LoadPackage
		{
			get
			{
				return macVendor;
			}
			set
			{
				// The vendor is stored and announced only when ContextTree.ReduceMethod returns
				// true for the old and new values.
				bool num = ContextTree.ReduceMethod(macVendor, value);
				if (num)
				{
					macVendor = value;
					Action action = macVendorChanged;
					action?.Invoke();
				}
			}
		}

		public event Action ClearOutline
		{
			add
			{
				Action action = latencyChanged;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref latencyChanged, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action action = latencyChanged;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref latencyChanged, value2, action2);
				}
				while (action != action2);
			}
		}

		public float ClearTemplate
		{
			get
			{
				return latency;
			}
			set
			{
				// Because NaN compares unequal to itself, assigning NaN while the latency is
				// already NaN still counts as a change and raises the event.
				if (latency != value)
				{
					latency = value;
					Action action = latencyChanged;
					action?.Invoke();
				}
			}
		}

		public event Action IncreaseActivity
		{
			add
			{
				Action action = protocolsChanged;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref protocolsChanged, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action action = protocolsChanged;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref protocolsChanged, value2, action2);
				}
				while (action != action2);
			}
		}

		public string DiscoveryProtocolsString
		{
			get
			{
				return protocolsString;
			}
			private set
			{
				protocolsString = value;
			}
		}

		public string[] UnregisterView
		{
			get
			{
				return protocols;
			}
			set
			{
				// The comparison is by array reference, so a new array with identical contents
				// still counts as a change. Null is accepted and produces an empty joined string.
				if (protocols == value)
				{
					return;
				}
				protocols = value;
				DiscoveryProtocolsString = string.Join(ImageStream.ReduceMethod(8771), protocols ?? new string[0]);
				Action action = protocolsChanged;
				action?.Invoke();
			}
		}

		public event Action HidePage
		{
			add
			{
				Action action = descriptionsChanged;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref descriptionsChanged, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action action = descriptionsChanged;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref descriptionsChanged, value2, action2);
				}
				while (action != action2);
			}
		}

		public string DescriptionsString
		{
			get
			{
				return descriptionsString;
			}
			private set
			{
				descriptionsString = value;
			}
		}

		public string[] TestDirectory
		{
			get
			{
				return descriptions;
			}
			set
			{
				// Null is ignored here, unlike the protocols setter, so descriptions cannot be
				// cleared once set. The comparison is by reference.
				if (descriptions == value || value == null)
				{
					return;
				}
				descriptions = value;
				DescriptionsString = string.Join(ImageStream.ReduceMethod(8774), descriptions);
				Action action = descriptionsChanged;
				action?.Invoke();
			}
		}

		public event Action LoadBitmap
		{
			add
			{
				Action action = hostnameChanged;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref hostnameChanged, value2, action2);
				}
				while (action != action2);
			}
			remove
			{
				Action action = hostnameChanged;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref hostnameChanged, value2, action2);
				}
				while (action != action2);
			}
		}

		public string SplitClient
		{
			get
			{
				return hostname;
			}
			set
			{
				bool num = ContextTree.ReduceMethod(hostname, value);
				if (num)
				{
					hostname = value;
					Action action = hostnameChanged;
					action?.Invoke();
				}
			}
		}

		/// <summary>
		/// The IP string is computed once here. A null address throws at ToString.
		/// </summary>
		public ProjectContext(IPAddress keywordsList)
		{
			ip = keywordsList;
			ipString = keywordsList.ToString();
		}

		/// <summary>
		/// Picks the value a given column sorts or compares by. Latency is returned as a boxed
		/// float. Any other column falls back to a value derived from the IP via
		/// EmulatorType.UpdateMemory.
		/// </summary>
		public IComparable ReducePlugin(DeviceInfoColumnType keywordsList)
		{
			switch (keywordsList)
			{
			case DeviceInfoColumnType.Descriptions:
				return DescriptionsString;
			case DeviceInfoColumnType.Hostname:
				return SplitClient;
			case DeviceInfoColumnType.MacAddr:
				return MacAddressString;
			case DeviceInfoColumnType.MacVender:
				return LoadPackage;
			case DeviceInfoColumnType.PingLatency:
				return ClearTemplate;
			case DeviceInfoColumnType.Protocols:
				return DiscoveryProtocolsString;
			default:
				return EmulatorType.UpdateMemory(IP);
			}
		}

		public override string ToString()
		{
			object[] args = MemoryTable.ReduceMethod(7);
			// Slots 0 to 6 must match the placeholders of the format string in this exact order.
			args[0] = IPString;
			args[1] = DiscoveryProtocolsString;
			args[2] = MacAddressString;
			args[3] = LoadPackage;
			args[4] = SplitClient;
			args[5] = ClearTemplate;
			args[6] = DescriptionsString;
			return string.Format(ImageStream.ReduceMethod(8781), args);
		}

		public System.Collections.Generic.IEnumerable<string> IncreaseAddin()
		{
			// Every text field has the same ImageStream string stripped from it. The row order is
			// IP, MAC, vendor, protocols, descriptions, hostname, then latency.
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>
			{
				IPString.Replace(ImageStream.ReduceMethod(3280), ""),
				MacAddressString.Replace(ImageStream.ReduceMethod(3280), ""),
				LoadPackage.Replace(ImageStream.ReduceMethod(3280), ""),
				DiscoveryProtocolsString.Replace(ImageStream.ReduceMethod(3280), ""),
				DescriptionsString.Replace(ImageStream.ReduceMethod(3280), ""),
				SplitClient.Replace(ImageStream.ReduceMethod(3280), "")
			};
			// The invariant culture keeps the decimal point fixed, so 12.5 becomes "12.5" under
			// any locale.
			list.Add(float.IsNaN(ClearTemplate) ? "" : ClearTemplate.ToString(CultureInfo.InvariantCulture));
			return list;
		}
	}
}
