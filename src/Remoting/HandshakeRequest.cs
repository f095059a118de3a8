using System.IO;

namespace Remoting
{
    /// <summary>
    /// First frame a client sends. It is written with a plain binary writer, since no serializer
    /// version is agreed yet.
    /// </summary>
    public class HandshakeRequest
    {
        public int RemotingVersion = Globals.RemotingVersion;
        public string AppVersion;
        public string PeerDescription;
        public int APIVersion;
        public int LowestAPIVersion;

        public byte[] Serialize()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(RemotingVersion);
                writer.Write(AppVersion ?? string.Empty);
                writer.Write(PeerDescription ?? string.Empty);
                writer.Write(APIVersion);
                writer.Write(LowestAPIVersion);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Returns null for bytes that are no handshake request.
        /// </summary>
        public static HandshakeRequest Deserialize(byte[] bytes)
        {
            try
            {
                using (var reader = new BinaryReader(new MemoryStream(bytes)))
                {
                    return new HandshakeRequest
                    {
                        RemotingVersion = reader.ReadInt32(),
                        AppVersion = reader.ReadString(),
                        PeerDescription = reader.ReadString(),
                        APIVersion = reader.ReadInt32(),
                        LowestAPIVersion = reader.ReadInt32()
                    };
                }
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
