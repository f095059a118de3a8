using System;

namespace IxdaRex
{
    public static class ToolbarSet
    {
        /// <summary>
        /// Header size in bytes; both packet builders put their payload at offset 8.
        /// </summary>
        public const short wrapperCount = 8;
        public const byte ahq = 32;
        public const short addressAvailable = 20;
        public const short lockDisposed = 28;
        public const short containerList = 48;
        public const short activeVersion = 40;
        public const short previousId = 48;
        public const short reasonCount = 8;

        /// <summary>
        /// Byte values written to the first header byte by BookmarkDesigner.
        /// </summary>
        public enum FileToken : byte
        {
            wrapperCount = 0,
            addressAvailable = 8,
            lockDisposed = 13,
            containerList = 14,
            activeVersion = 15,
            previousId = 16,
            reasonCount = 2,
            colorLength = 3,
            childData = 4,
            cancelDisposed = 5,
            fontCache = 11,
            variable = 12
        }

        /// <summary>
        /// Byte values written to the first header byte by DeploymentList.
        /// </summary>
        public enum StoreInfo : byte
        {
            wrapperCount = 1,
            addressAvailable = 2,
            lockDisposed = 3,
            containerList = 4,
            activeVersion = 128,
            previousId = 129,
            reasonCount = 130,
            colorLength = 131,
            childData = 132,
            cancelDisposed = 133,
            fontCache = 134,
            variable = 135,
            rootLog = 136,
        }

        /// <summary>
        /// Packet with an 8-byte header followed by dpd; bytes 2 and 3 are left as zero and dpc is
        /// never written.
        /// </summary>
        public class DeploymentList
        {
            public StoreInfo wrapperCount;
            public byte dpb;
            public ushort dpc;
            public ushort addressAvailable;
            public ushort lockDisposed;
            public byte[] dpd;

            public byte[] SplitSymbol()
            {
                // dpd must not be null; an empty payload gives a header-only 8-byte packet.
                var res = new byte[8 + dpd.Length];
                res[0] = (byte)wrapperCount;
                res[1] = dpb;
                Buffer.BlockCopy(dpd, 0, res, 8, dpd.Length);
                // BitConverter writes in machine byte order, so on little-endian hardware the
                // value 0x0102 becomes bytes 02 01.
                Buffer.BlockCopy(BitConverter.GetBytes(addressAvailable), 0, res, 4, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(lockDisposed), 0, res, 6, 2);
                return res;
            }
        }

        /// <summary>
        /// Packet with an 8-byte header followed by dpg, with a 16-bit one's complement checksum
        /// written at offset 2.
        /// </summary>
        public class BookmarkDesigner
        {
            public FileToken wrapperCount;
            public byte dpe;
            public ushort dpf;
            public ushort addressAvailable;
            public byte[] dpg;

            public byte[] SplitSymbol()
            {
                // The checksum bytes at offsets 2 and 3 are still zero while the sum is taken, so
                // the sum does not include them.
                var res = new byte[8 + dpg.Length];
                res[0] = (byte)wrapperCount;
                res[1] = dpe;
                Buffer.BlockCopy(dpg, 0, res, 8, dpg.Length);
                System.Buffer.BlockCopy(BitConverter.GetBytes(dpf), 0, res, 4, 2);
                System.Buffer.BlockCopy(BitConverter.GetBytes(addressAvailable), 0, res, 6, 2);
                ulong sum = 0;

                int i = 0;
                // Adds the bytes in 16-bit words read in machine byte order; a 12-byte packet
                // gives six words.
                while (i < res.Length - 1)
                {
                    sum += BitConverter.ToUInt16(res, i);
                    i += 2;
                }

                // With an odd length the last byte is added on its own, for example byte 13 of a
                // 13-byte packet.
                if (i != res.Length)
                {
                    sum += res[i];
                }

                // While high 16 bits are not zero, add them to the low 16
                // bits.
                sum = (sum >> 16) + (sum & 0xFFFF);

                // Add carry
                sum += (sum >> 16);

                // Complement
                System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)~sum), 0, res, 2, 2);

                return res;
            }
        }
    }
}
