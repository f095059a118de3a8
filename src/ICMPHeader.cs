using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace IxdaRex
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SockAddrIn : PackageTree
    {
        public short  sin_family;					// u_short sin_family		(2 Bytes = 8)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]        
        public byte[] sin_port;						// u_short sin_port			(2 Bytes)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] sin_addr;			            // struct in_addr sin_addr  (4 Bytes)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] sin_zero;			            // char sin_zero[8];		(8 Bytes)

        /// <summary>
        /// The port starts at 0 and the padding at eight zero bytes. An IPv4 address gives 4
        /// address bytes.
        /// </summary>
        public SockAddrIn(IPAddress ip)
        {
            this.sin_family = (short)AddressFamily.InterNetwork;                
            this.sin_port = RawSocketOperations.htons(0);
            this.sin_addr = ip.GetAddressBytes();
            this.sin_zero = new byte[8];
        }

        /// <summary>
        /// Computed once from the marshalled layout and used as the address length in socket calls.
        /// </summary>
        public static int Size = Marshal.SizeOf<SockAddrIn>();

        public SockAddrIn(System.Net.IPEndPoint networkEndpoint)
            : this(networkEndpoint.Address)
        {
            this.sin_port = RawSocketOperations.htons(networkEndpoint.Port);
        }

        public IPAddress GetIPAddress()
        {
            return new IPAddress(sin_addr);
        }

        /// <summary>
        /// sin_port holds the port in network order, so the bytes are swapped before reading. For
        /// example, {0x01, 0xBB} gives 443 on a little-endian host.
        /// </summary>
        public ushort GetPort()
        {
            var ints = new byte[2];
            
            ints[0] = sin_port[1];
            ints[1] = sin_port[0];

            return BitConverter.ToUInt16(ints, 0);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SockAddrIn6 : PackageTree
    {
        /// <summary>
        /// Layout of the native sockaddr_in6: family, port, flow info, a 16-byte address and the
        /// scope id.
        /// </summary>
        public short  sin6_family;					// 001b sin6_family ( 2 Byte)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] sin6_port;					// 000e sin6_port   ( 2 Byte)
        public uint   sin6_flowinfo;				// 0000 sin6_flowinfo
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] sin6_addr;			            // 0000 0000 0000 0000 0000 0000 00 00 f0 3f <- :: must be 16 byte  // byte[] sin6_addr
        public uint  sin6_scope_id;					// 00 00 00 00 sin6_scope_id

        public SockAddrIn6(IPAddress ip)
        {
            this.sin6_family   = (short)AddressFamily.InterNetworkV6;
            this.sin6_port  = RawSocketOperations.htons(0);
            this.sin6_flowinfo     = 0;
            this.sin6_addr      = ip.GetAddressBytes();

            // Only a 16-byte (IPv6) address fits sin6_addr. A 4-byte IPv4 address is rejected here
            // rather than marshalled short.
            if (sin6_addr.Count() != 16)
            {
               throw new Exception(string.Format(ImageStream.ReduceMethod(45528), sin6_addr.Count(), ImageStream.ReduceMethod(45660)));
            }

            // The scope id is stored with its byte order converted by RawSocketOperations.convert.
            this.sin6_scope_id = RawSocketOperations.convert((uint)ip.ScopeId);
        }

        /// <summary>
        /// The address constructor runs first, then the endpoint's port replaces the zero port.
        /// </summary>
        public SockAddrIn6(IPEndPoint networkEndpoint)
            :this(networkEndpoint.Address)
        {
            this.sin6_port = RawSocketOperations.htons(networkEndpoint.Port);
        }

        public static int Size = Marshal.SizeOf<SockAddrIn6>();

        public IPAddress GetIPAddress()
        {
            return new IPAddress(sin6_addr);
        }

        public ushort GetPort()
        {
            var ints = new byte[2];
            
            ints[0] = sin6_port[1];
            ints[1] = sin6_port[0];

            return BitConverter.ToUInt16(ints, 0);
        }
    }
}
