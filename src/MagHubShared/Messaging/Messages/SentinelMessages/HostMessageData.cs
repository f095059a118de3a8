/*
 * Incrementing sentinel data describing one host: its ObjectID, a 32-bit HostID, IP address,
 * hostname and alias. It is serialized as a positional array that both MessagePack-CSharp and
 * MsgPack.Cli can read.
 */
using System;
using MessagePack;
using MsgPack.Serialization;

namespace MagHubShared.Messaging.Messages.SentinelMessages
{
    [MessagePackObject]
    public class HostMessageData : ISentinelMessageIncrementingData
    {
        public HostMessageData() { }
        [MsgPack.Serialization.MessagePackMember(0)]
        [MessagePack.Key(0)]
        public Int64 ObjectID { get; set; }

        [Key(1)]
        [MessagePackMember(1)]
        public Int32 HostID { get; set; }

        [Key(2)]
        [MessagePackMember(2)]
        public string IPAddress { get; set; }

        [MessagePackMember(3)]
        [Key(3)]
        public string Hostname { get; set; }

        [MessagePackMember(4)]
        [Key(4)]
        public string Alias { get; set; }
    }
}
