using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace IxdaRex
{
    /// <summary>
    /// Sequential layout: family (2), port (2), address (4) and padding (8) add up to 16 bytes.
    /// Array lengths must match the SizeConst values or marshalling fails.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ClientSet : DiskType
    {
        public short alk;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] all;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] handlerInitialized;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public byte[] userDataInitialized;

        public ClientSet(IPAddress address)
        {
            alk = (short)AddressFamily.InterNetwork;
            all = new byte[2];
            // Assumes an IPv4 address. No length check is made here, unlike ClientOptions.
            handlerInitialized = address.GetAddressBytes();
            userDataInitialized = new byte[8];
        }

        public ClientSet(IPEndPoint endPoint) : this(endPoint.Address)
        {
            all = ProjectToken.RebuildMenuItem(endPoint.Port);
        }

        /// <summary>
        /// Computed once from the marshalled layout; it is passed by ref to native calls, so it is
        /// shared by all callers.
        /// </summary>
        public static int currentWrapper = Marshal.SizeOf(typeof(ClientSet));

        public IPAddress ClearTextFile()
        {
            return new IPAddress(handlerInitialized);
        }

        /// <summary>
        /// The port is stored big-endian; swapping the bytes before BitConverter gives the host
        /// value on a little-endian machine.
        /// </summary>
        public ushort CopyPciture()
        {
            byte[] networkPortBytes = new byte[2];
            networkPortBytes[0] = all[1];
            networkPortBytes[1] = all[0];
            return (BitConverter.ToUInt16(networkPortBytes, 0));
        }
    }
}
