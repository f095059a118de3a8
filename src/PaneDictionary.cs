using Microsoft.Win32;

namespace IxdaRex
{
    /// <summary>
    /// extends the standard Options class and modifies the data read from and saved into the registry.
    /// </summary>
    public class PaneDictionary
      : OptionsOptions
    {

        public string firstId;
        public string cancelSet;
        private string encryptionKey;

        /// <summary>
        /// keyPath and valueName name the one registry value that both the read and the write below
        /// use.
        /// </summary>
        public PaneDictionary(string keyPath, string valueName, string encryptionKey)
        {

            EncryptionKey = encryptionKey;
            this.cancelSet = valueName;
            this.firstId = keyPath;
        }

        public string EncryptionKey
        {
            get { return encryptionKey; }
            set { encryptionKey = value; }
        }

        /// <summary>
        /// Reads the stored data from the registry.
        /// </summary>
        public byte[] DetachControl()
        {
            // Reads the raw bytes stored at firstId/cancelSet.
            return PathAttribute.OrderSymbol<byte[]>(firstId, cancelSet, null);
        }

        /// <summary>
        /// Saves the supplied data in the registry.
        /// </summary>
        /// <param name="data">
        /// The data to store.
        /// </param>
        public void OrderSymbol(byte[] data)
        {
            // Any exception from the write is swallowed, so the caller is never told whether the
            // save happened.
            try
            {
                PathAttribute.DisposeResource(this.firstId, cancelSet, data, RegistryValueKind.Binary);
            }
            catch
            {
            }
        }

    }
}
