namespace IxdaRex
{
    internal static class EmulatorEditor
    {
        private static readonly uint[] Table = CreateTable();

        private static uint[] CreateTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }

        /// <summary>
        /// CRC-32 (IEEE 802.3) of the bytes, as stored in a session file for its licence name.
        /// </summary>
        internal static uint UncheckGroup(byte[] keywordsList)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in keywordsList)
            {
                crc = Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
