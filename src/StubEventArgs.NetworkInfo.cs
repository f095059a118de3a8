using System.Net;
using System.Net.NetworkInformation;

namespace IxdaRex
{
	public partial class StubEventArgs
	{
		private partial class NetworkInfo
		{
			/// <summary>IPv4 probes can go out: the interface has an IPv4 address and the gateway's MAC is known.</summary>
			public bool ReduceMethod => SourceIPAddressIPv4 != null && GatewayMacAddressIPv4 != null;

			/// <summary>IPv6 probes can go out: the interface has an IPv6 address and a next hop MAC is known.</summary>
			public bool UncheckGroup => SourceIPAddressIPv6 != null && GatewayMacAddressIPv6 != null;
		}

		/// <summary>
		/// The capture device, addresses and gateway of the interface the route to the target leaves by.
		/// </summary>
		private void SaveBuilder(IPAddress target, out NetworkInfo networkInfo)
		{
			NetworkInterface networkInterface = UdpErrorSockets.RebuildMenuItem(target);
			networkInfo = GetNetworkInfo(networkInterface);
		}
	}
}
