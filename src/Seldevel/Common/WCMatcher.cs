using System;
using System.Net;
using System.Net.Sockets;

namespace Seldevel.Common
{
	/// <summary>
	/// A wildcard pattern for IPv4 addresses: four dot-separated parts, each a number, a range
	/// such as 10-20, or * for any; "10.1.*.*" matches every address from 10.1.0.0 to 10.1.255.255.
	/// </summary>
	public class WCMatcher
	{
		private readonly int[] low = new int[4];
		private readonly int[] high = new int[4];

		private WCMatcher()
		{
		}

		/// <summary>
		/// Throws FormatException for a text that is not such a pattern.
		/// </summary>
		public static WCMatcher ParseMask(string mask)
		{
			var parts = mask.Trim().Split('.');
			if (parts.Length != 4)
				throw new FormatException(string.Format("'{0}' is not an address pattern such as 10.1.*.*", mask));
			var result = new WCMatcher();
			for (int i = 0; i < 4; i++)
			{
				var part = parts[i].Trim();
				var range = part.Split('-');
				if (part == "*")
				{
					result.low[i] = 0;
					result.high[i] = 255;
				}
				else if (range.Length <= 2 && int.TryParse(range[0], out result.low[i]) && int.TryParse(range[range.Length - 1], out result.high[i])
					&& result.low[i] >= 0 && result.high[i] <= 255 && result.low[i] <= result.high[i])
				{
				}
				else
					throw new FormatException(string.Format("'{0}' is not an address pattern such as 10.1.*.*", mask));
			}
			return result;
		}

		public bool Match(IPAddress address)
		{
			if (address == null || address.AddressFamily != AddressFamily.InterNetwork)
				return false;
			var bytes = address.GetAddressBytes();
			for (int i = 0; i < 4; i++)
				if (bytes[i] < low[i] || bytes[i] > high[i])
					return false;
			return true;
		}
	}
}
