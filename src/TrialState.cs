using System;
using System.Runtime.InteropServices;

namespace IxdaRex
{
    /// <summary>
    /// The trial state as one store keeps it: format ID, install, expiry and last-run times, run
    /// count, flags, product hash and a checksum over all of them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TrialState
    {
        public byte nameID;
        public long aru;
        public long fontHandle;
        public long currentContainer;
        public short arv;
        public byte arw;
        public uint arx;
        public uint ary;

        /// <summary>
        /// The checksum of every field but the checksum itself.
        /// </summary>
        public uint ResolvePlugin()
        {
            TrialState copy = this;
            copy.ary = 0;
            return PublishIcon(copy.PublishIcon());
        }

        public byte[] PublishIcon()
        {
            byte[] data = new byte[Marshal.SizeOf(typeof(TrialState))];
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(this, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return data;
        }

        /// <summary>
        /// FNV-1a hash of the bytes.
        /// </summary>
        public static uint PublishIcon(byte[] data)
        {
            uint hash = 2166136261;
            foreach (byte b in data)
            {
                hash ^= b;
                hash *= 16777619;
            }
            return hash;
        }

        public static long FreeView(DateTime time)
        {
            return time.ToUniversalTime().Ticks;
        }

        public static DateTime RegisterServer(long ticks)
        {
            return new DateTime(ticks, DateTimeKind.Utc);
        }
    }
}
