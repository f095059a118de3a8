/*
 * Struct with sequential, ANSI-charset layout for native marshaling, filled from an IPAddress with
 * a fixed family code, zero port and flow info, the address bytes and the scope ID.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
namespace IxdaRex
{

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct Device
    {

        // Fields
        public short family;
        public ushort port;
        public uint flowInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x10)]
        public byte[] address;
        public uint scopeId;

        public Device(IPAddress ipAddress)
        {
            this.family = 0x17;
            this.port = 0;
            this.flowInfo = 0;
            this.address = ipAddress.GetAddressBytes();
            // IPAddress.ScopeId throws for IPv4 addresses, so this constructor needs an IPv6
            // address.
            this.scopeId = Convert.ToUInt32(ipAddress.ScopeId);
        }
    }

}
