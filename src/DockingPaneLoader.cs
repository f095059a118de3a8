using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Net.NetworkInformation;

namespace IxdaRex {
	static class DockingPaneLoader {
		/// <summary>
		/// Returns the first IP address of the specified address family.
		/// </summary>
		public static IPAddress ReduceMethod(this NetworkInterface networkInterface, AddressFamily addressFamily) {
			// IPv6 link locals would cause surprising behavior when returning only one IP address.
			
			var address = networkInterface.GetIPProperties().UnicastAddresses.Select(unicast => unicast.Address).FirstOrDefault(candidate => {
				if (candidate.AddressFamily == addressFamily) {
					return !candidate.IsIPv6LinkLocal;
				}
				return false;
			});
			return address;
		}

		/// <summary>
		/// Returns exactly size bytes: source is copied and any shortfall is filled with spaces
		/// (32). A size of 0 or less gives an empty array.
		/// </summary>
		public static byte[] UncheckGroup(int size, byte[] source) {
			if (size < 1) {
				return new byte[0];
			}

			var result = new byte[size];
			for(int index = 0; index < size; index++) {
				if (source.Length > index) {
				result[index] = source[index];
			} else {
				result[index] = 32; /* space */
				}
			}

			return result;
		}
	}
}
