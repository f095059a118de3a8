/*
 * Holds one fixed-layout marshaled record: a 16-byte address with port/flow bytes and a scope id,
 * plus a status and round-trip time, exposed through read-only properties.
 */
using System.Runtime.InteropServices;

namespace IxdaRex
{
    internal struct ActivityList : Outline
    {
        /// <summary>
        /// ByValArray with SizeConst stores these bytes inline, so Marshal.SizeOf counts 6 and 16
        /// bytes here.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] portAndFlowInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] address;
        public uint scopeId;
        public AssistantSerializer status;
        public int roundTripTime;

        public byte[] Address => this.address;

        public int RoundTripTime => this.roundTripTime;

        public AssistantSerializer Status => status;
    }
}
