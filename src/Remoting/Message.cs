using System;
using System.IO;
using System.Threading;

namespace Remoting
{
    /// <summary>
    /// One remote call, reply, subscription or event. The header is written with a binary writer;
    /// each argument and the result go through the negotiated Serializer together with the type
    /// name it reports, so the other side can rebuild the value.
    /// </summary>
    public class Message
    {
        static int lastMessageID;

        public MessageType Type;
        public string Contract;
        public string FunctionName;
        public int MessageID;
        public object[] Args = new object[0];
        public object Result;
        public RemoteError Error;

        public Message()
        {
        }

        public Message(MessageType type, string contract, string functionName, object[] args)
        {
            Type = type;
            Contract = contract;
            FunctionName = functionName;
            Args = args ?? new object[0];
            MessageID = Interlocked.Increment(ref lastMessageID);
        }

        /// <summary>
        /// A reply carries the request's contract, function name and message ID.
        /// </summary>
        public static Message CreateResponse(Message request, RemoteError error)
        {
            return new Message
            {
                Type = MessageType.Response,
                Contract = request.Contract,
                FunctionName = request.FunctionName,
                MessageID = request.MessageID,
                Error = error
            };
        }

        public byte[] Serialize(Serializer serializer)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((byte)Type);
                writer.Write(Contract ?? string.Empty);
                writer.Write(FunctionName ?? string.Empty);
                writer.Write(MessageID);
                writer.Write(Error != null);
                if (Error != null)
                {
                    writer.Write(Error.ExceptionType ?? string.Empty);
                    writer.Write(Error.Message ?? string.Empty);
                }
                writer.Write(Args.Length);
                foreach (var arg in Args)
                    WriteValue(writer, serializer, arg);
                WriteValue(writer, serializer, Result);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Returns null when the bytes cannot be read as a message.
        /// </summary>
        public static Message Deserialize(Serializer serializer, byte[] bytes)
        {
            try
            {
                using (var reader = new BinaryReader(new MemoryStream(bytes)))
                {
                    var message = new Message
                    {
                        Type = (MessageType)reader.ReadByte(),
                        Contract = reader.ReadString(),
                        FunctionName = reader.ReadString(),
                        MessageID = reader.ReadInt32()
                    };
                    if (reader.ReadBoolean())
                        message.Error = new RemoteError { ExceptionType = reader.ReadString(), Message = reader.ReadString() };
                    message.Args = new object[reader.ReadInt32()];
                    for (int i = 0; i < message.Args.Length; i++)
                        message.Args[i] = ReadValue(reader, serializer);
                    message.Result = ReadValue(reader, serializer);
                    return message;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        static void WriteValue(BinaryWriter writer, Serializer serializer, object value)
        {
            string typeName;
            var bytes = serializer.Serialize(value, out typeName);
            writer.Write(typeName ?? string.Empty);
            writer.Write(bytes == null ? -1 : bytes.Length);
            if (bytes != null)
                writer.Write(bytes);
        }

        static object ReadValue(BinaryReader reader, Serializer serializer)
        {
            string typeName = reader.ReadString();
            int length = reader.ReadInt32();
            if (length < 0)
                return null;
            return serializer.Deserialize(typeName, reader.ReadBytes(length));
        }
    }
}
