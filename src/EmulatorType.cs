/*
 * Extension helpers for IPAddress: testing for a missing address, listing the hosts of an IPv4
 * subnet, turning an address into a BigInteger, and null-tolerant comparison and display.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Security.Cryptography;

namespace IxdaRex
{
    public static class EmulatorType
    {
        public static bool ReduceMethod(this IPAddress address)
        {
            return address == null || address.Equals(IPAddress.None);
        }

        public static bool UncheckGroup(this IPAddress address)
        {
            return !address.ReduceMethod();
        }

        /// <summary>
        /// The host addresses of the IPv4 subnet the address is in, given the number of host bits
        /// (network and broadcast addresses left out).
        /// </summary>
        public static System.Collections.Generic.IEnumerable<IPAddress> UncheckGroup(this IPAddress address, int hostBits)
        {
            if (address.AddressFamily != AddressFamily.InterNetwork || hostBits < 2 || hostBits > 30)
                yield break;
            byte[] bytes = address.GetAddressBytes();
            uint value = (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]);
            uint network = value & ~((1u << hostBits) - 1);
            for (uint host = 1; host < (1u << hostBits) - 1; host++)
            {
                uint next = network | host;
                yield return new IPAddress(new[] { (byte)(next >> 24), (byte)(next >> 16), (byte)(next >> 8), (byte)next });
            }
        }

        public static BigInteger UpdateMemory(this IPAddress address)
        {
            byte[] bytes = address.GetAddressBytes();
            Array.Reverse(bytes);
            Array.Resize(ref bytes, bytes.Length + 1);
            BigInteger bigInteger = new BigInteger(bytes);
            if (address.AddressFamily == AddressFamily.InterNetworkV6)
            {
                bigInteger &= ToolbarCollection.ReduceMethod(uint.MaxValue);
            }
            return bigInteger;
        }

        public static bool LoadPackage(this IPAddress address)
        {
            return address.AddressFamily == AddressFamily.InterNetwork;
        }

        public static bool ClearOutline(this IPAddress address, IPAddress other)
        {
            // A null other gives false rather than reaching Equals.
            if (other == null)
            {
                return false;
            }
            return address.Equals(other);
        }

        public static string ClearTemplate(this IPAddress address)
        {
            if (address.Equals(IPAddress.None))
            {
                return ImageStream.ReduceMethod(12419);
            }
            return address.ToString();
        }
    }
}
