using System.IO;

namespace IxdaRex
{
    /// <summary>
    /// One encrypted entitlement store: a file whose bytes are read and written whole, with the
    /// key its contents are encrypted with. A missing file reads as null.
    /// </summary>
    public class ConfigList
    {
        private readonly string path;

        public ConfigList(string path, string encryptionKey)
        {
            this.path = path;
            EncryptionKey = encryptionKey;
        }

        public string EncryptionKey { get; private set; }

        public byte[] PublishIcon()
        {
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public void ResolvePlugin(byte[] data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }
    }
}
