using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace IxdaRex
{
    /// <summary>
    /// Sequential layout: family, port, flow info, 16-byte address and scope id, 28 bytes in total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ClientOptions : DiskType
    {
        public short alm;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] aln;
        public uint alo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public byte[] handlerInitialized;
        public uint alp;

        public ClientOptions(IPAddress address)
        {
            alm = (short)AddressFamily.InterNetworkV6;
            aln = new byte[2];
            alo = 0;
            handlerInitialized = address.GetAddressBytes();
            // Rejects non-IPv6 addresses, for example a 4-byte IPv4 address, because the
            // marshalled array requires exactly 16 bytes.
            if (handlerInitialized.Length != 16)
            {
                throw new Exception($"Address length is {handlerInitialized.Length}, should be 16: {address}");
            }

            // The scope id is stored after CheckTextFile's byte swap.
            alp = ProjectToken.CheckTextFile((uint)address.ScopeId);
        }

        public ClientOptions(IPEndPoint endPoint) : this(endPoint.Address)
        {
            aln = ProjectToken.RebuildMenuItem(endPoint.Port);
        }

        public static int currentWrapper = Marshal.SizeOf(typeof(ClientOptions));

        public IPAddress ClearTextFile()
        {
            return new IPAddress(handlerInitialized);
        }

        public ushort CopyPciture()
        {
            byte[] networkPortBytes = new byte[2];
            networkPortBytes[0] = aln[1];
            networkPortBytes[1] = aln[0];
            return (BitConverter.ToUInt16(networkPortBytes, 0));
        }
    }
}
