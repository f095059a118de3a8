using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Numerics;

namespace IxdaRex
{
	/// <summary>
	///     Utility class for calculating IP masks.
	/// </summary>
	/// <remarks>
	///     Allows for parsing, comparing and matching IP masks.
	/// </remarks>
	public class FunctionCollection
	{
		private byte[] address;
		private byte[] mask;
		private byte[] network;
		private bool matchesAll;
		private const string InvalidMaskMessage = "Input cannot be parsed as an IP mask";
		
		private FunctionCollection(byte[] address, byte[] mask)
		{
			ReduceMethod(address, mask);
		}

		/// <summary>
		///     Builds an IP Mask out of an IP Address and a subnet mask length.
		/// </summary>
		/// <param name="ipAddress">IP Address.</param>
		/// <param name="subnetMaskLength">
		///     Network bits (subnet mask length), i.e. the number of bits at the beginning of the IP mask that defines the network.
		/// </param>
		public FunctionCollection(IPAddress ipAddress, int subnetMaskLength) : this(ipAddress.GetAddressBytes(), subnetMaskLength)
		{
		}

		/// <summary>
		///     Builds an IP Mask out of an IP Address and a subnet mask length.
		/// </summary>
		/// <param name="address">IP Address bytes.</param>
		/// <param name="subnetMaskLength">
		///     Network bits (subnet mask length), i.e. the number of bits at the beginning of the IP mask that defines the network.
		/// </param>
		public FunctionCollection(byte[] address, int subnetMaskLength)
		{
			if (subnetMaskLength > address.Length * 8)
			{
				throw new ArgumentException(ImageStream.ReduceMethod(14906));
			}
			if (subnetMaskLength < 0)
			{
				throw new ArgumentException(ImageStream.ReduceMethod(14906));
			}
			byte[] maskBytes = new byte[address.Length];
			for (int bit = 0; bit < subnetMaskLength; bit++)
			{
				// Sets the first subnetMaskLength bits from the high end, so a length of 20 gives
				// bytes 255.255.240.0.
				maskBytes[bit / 8] |= (byte) (128 >> bit % 8);
			}
			ReduceMethod(address, maskBytes);
		}
		
		private FunctionCollection()
		{
			// An instance made here leaves address, mask and network null; each method checks
			// matchesAll before it uses them.
			this.matchesAll = true;
		}

		private void ReduceMethod(byte[] address, byte[] mask)
		{
			this.address = address;
			this.mask = mask;
			this.network = FunctionCollection.ClearTemplate(this.mask, this.address);
		}

		/// <summary>
		///     Builds an enumerator over all the IP addresses in a segment.
		/// </summary>
		/// <param name="ipAddress">IP Address of the segment.</param>
		/// <param name="bitCount">
		///     Number of bits that vary between the enumerated addresses.
		/// </param>
		/// <returns>All IP Addresses in the segment.</returns>
		public static IEnumerable<IPAddress> UncheckGroup(IPAddress ipAddress, int bitCount)
		{
			byte[] bytes = ipAddress.GetAddressBytes();
			BitArray bits = new BitArray(bytes);
			for (int i = 1; i <= bitCount; i++)
			{
				// BitArray numbers the bits of each byte from the least significant bit, so the
				// index is mirrored within its byte to clear the low host bits.
				int bit = bits.Length - i;
				bits[bit / 8 * 8 + 7 - bit % 8] = false;
			}
			double count = Math.Pow(2, bitCount);
			byte[] bytesWithPadding = new byte[bytes.Length];
			bits.CopyTo(bytesWithPadding, 0);
			bytesWithPadding = Enumerable.Reverse(bytesWithPadding).Concat(new byte[] {0x00}).ToArray();

			BigInteger value = new BigInteger(bytesWithPadding);
			// Each step raises the value by one, so addresses are listed upward from the base, and
			// 2^bitCount of them are returned.
			for (int i = 0; i < count; i++)
			{
				// Stripping leading zero bytes changes the array length when the first octet is
				// zero, and IPAddress then rejects the array or reads it as another family.
				byte[] addrBytes = Enumerable.Reverse(value.ToByteArray()).SkipWhile(b => b == 0x00).ToArray();
				IPAddress newAddress = new IPAddress(addrBytes);
				value = value + 1;
				yield return newAddress;
			}
		}

		/// <summary>
		///     Checks if an IP address is within the current mask.
		/// </summary>
		/// <param name="ipAddress">IP Address.</param>
		public bool UpdateMemory(IPAddress ipAddress)
		{
			bool result = this.matchesAll;
			if (!result)
			{
				byte[] bytes = ipAddress.GetAddressBytes();
				// An address of the other family never matches, and no exception is thrown.
				if (bytes.Length != this.address.Length)
				{
					return false;
				}
				byte[] masked = FunctionCollection.ClearTemplate(this.mask, bytes);
				result = FunctionCollection.IncreaseActivity(this.network, masked);
			}
			return result;
		}

		/// <summary>
		///     Adjusts the mask bytes where the masked IP address differs from the current network.
		/// </summary>
		/// <param name="ipAddress">IP Address of the same architecture as the mask.</param>
		public void LoadPackage(IPAddress ipAddress)
		{
			if (this.matchesAll)
			{
				return;
			}
			byte[] bytes = ipAddress.GetAddressBytes();
			if (bytes.Length != this.address.Length)
			{
				throw new Exception(ImageStream.ReduceMethod(14796));
			}
			byte[] masked = FunctionCollection.ClearTemplate(this.mask, bytes);
			for (int index = 0; index < masked.Length; index++)
			{
				if (masked[index] != this.network[index])
				{
					// Only bytes that differ are changed, and each new mask byte is network AND
					// address byte; the network is then worked out again from the stored address.
					this.mask[index] = (byte) (this.network[index] & bytes[index]);
				}
			}
			this.network = FunctionCollection.ClearTemplate(this.mask, this.address);
		}

		/// <summary>
		///     Check if an IP mask is equal to the current IP mask.
		/// </summary>
		/// <param name="other">IP mask to compare.</param>
		/// <returns>True if the IP masks are equal; otherwise false.</returns>
		public bool ClearOutline(FunctionCollection other)
		{
			return this.Equals(other);
		}

		public override int GetHashCode()
		{
			// The hash comes from the text, ignoring case, as Equals compares it.
			return StringComparer.OrdinalIgnoreCase.GetHashCode(ToString());
		}

		public override bool Equals(object obj)
		{
			string text = string.Empty;
			// A mask can be compared with a string, with surrounding space trimmed and case
			// ignored; any other type gives false.
			if (obj as FunctionCollection != null)
			{
				text = obj.ToString();
			}
			else if (obj as string != null)
			{
				text = (string) obj;
			}
			else
			{
				return false;
			}
			return ToString().Equals(text.Trim(), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		///     Obtains the mask string representation (netmask) in the form IP / Subnet Mask
		/// </summary>
		/// <returns>IP / Subnet Mask mask string</returns>
		public override string ToString()
		{
			string result = ImageStream.ReduceMethod(14889);
			if (!this.matchesAll)
			{
				int subnetMask = 0;
				bool isContiguous = false;
				// Counts leading one bits; a one bit after any zero bit sets -1, and the mask is
				// then written out in dotted form instead of as a prefix length.
				for (int j = 0; j < this.mask.Length * 8; j++)
				{
					if ((this.mask[j / 8] & (128 >> j % 8)) != 0)
					{
						subnetMask++;
						if (isContiguous)
						{
							subnetMask = -1;
							break;
						}
					}
					else
					{
						isContiguous = true;
					}
				}
				result = ConnectionConverter.ReduceMethod(new IPAddress(this.address).ToString(), ImageStream.ReduceMethod(14896), subnetMask >= 0 ? subnetMask.ToString() : new IPAddress(this.mask).ToString());
			}
			return result;
		}
		
		private static byte[] ClearTemplate(byte[] left, byte[] right)
		{
			// The result has the length of left, so right must be at least as long.
			byte[] result = new byte[left.Length];
			for (int index = 0; index < result.Length; index++)
			{
				result[index] = (byte)((int)left[index] & (int)right[index]);
			}
			return result;
		}

		private static bool IncreaseActivity(byte[] first, byte[] second)
		{
			if (first.Length != second.Length)
			{
				return false;
			}
			for (int index = 0; index < first.Length; index++)
			{
				if (first[index] != second[index])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		///		Builds an IPMask from a given string.
		/// </summary>
		/// <param name="ipMaskString">
		///		It can be anything in the form IP/NETWORK_BITS (NETWORK_BITS being an integer), IP/NETMASK, IP or IP / NETMASK.
		/// </param>
		public static FunctionCollection UnregisterView(string ipMaskString)
		{
			if (ipMaskString.Trim().ToLowerInvariant() == ImageStream.ReduceMethod(14899))
			{
				return new FunctionCollection
				                {
					matchesAll = true
				};
			}
			// With no prefix after the slash, a second part made by
			// ImageStream.ReduceMethod(13568) is used; a blank string leaves no parts and indexing
			// [0] throws.
			string[] ipMaskParts = ipMaskString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

			if (ipMaskParts.Length < 2)
			{
				ipMaskParts = new[]
				              {
					              ipMaskParts[0],
					              ImageStream.ReduceMethod(13568)
				              };
			}
			IPAddress ipAddress;
			if (!IPAddress.TryParse(ipMaskParts[0].Trim(), out ipAddress))
			{
				throw new ArgumentException(ImageStream.ReduceMethod(14906));
			}
			int maskLength;
			// A number is taken as the prefix length before any try to read the part as a dotted
			// mask.
			if (int.TryParse(ipMaskParts[1], out maskLength))
			{
				return new FunctionCollection(ipAddress, maskLength);
			}
			IPAddress ipAddressMask;
			if (IPAddress.TryParse(ipMaskParts[1], out ipAddressMask))
			{
				byte[] addressBytes = ipAddress.GetAddressBytes();
				byte[] maskBytes = ipAddressMask.GetAddressBytes();
				if (maskBytes.Length == addressBytes.Length)
				{
					return new FunctionCollection(addressBytes, maskBytes);
				}
			}
			throw new ArgumentException(ImageStream.ReduceMethod(14906));
		}

		public static bool HidePage(string ipMaskString, out FunctionCollection ipMask)
		{
			// Every parse error, including a null string, turns into a false result.
			try
			{
				ipMask = FunctionCollection.UnregisterView(ipMaskString);
				return true;
			}
			catch (Exception)
			{
				ipMask = null;
				return false;
			}
		}
	}
}
