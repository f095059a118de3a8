using System.Collections.Generic;
using System.IO;

namespace Remoting
{
    /// <summary>
    /// The server's answer to a handshake: the agreed API version (0 with an error when none), the
    /// client's ID and the names of the singleton services with their contract IDs.
    /// </summary>
    public class HandshakeResponse
    {
        public int NegotiatedAPI;
        public string Error;
        public string AppVersion;
        public int ClientID;
        public Dictionary<string, string> ServiceSingletons = new Dictionary<string, string>();

        public byte[] Serialize()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(NegotiatedAPI);
                writer.Write(Error ?? string.Empty);
                writer.Write(AppVersion ?? string.Empty);
                writer.Write(ClientID);
                writer.Write(ServiceSingletons.Count);
                foreach (var singleton in ServiceSingletons)
                {
                    writer.Write(singleton.Key);
                    writer.Write(singleton.Value);
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        public static HandshakeResponse Deserialize(byte[] bytes)
        {
            using (var reader = new BinaryReader(new MemoryStream(bytes)))
            {
                var response = new HandshakeResponse
                {
                    NegotiatedAPI = reader.ReadInt32(),
                    Error = reader.ReadString(),
                    AppVersion = reader.ReadString(),
                    ClientID = reader.ReadInt32()
                };
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                    response.ServiceSingletons.Add(reader.ReadString(), reader.ReadString());
                return response;
            }
        }
    }
}
