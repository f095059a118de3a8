/*
 * Carries one comment on an object as incrementing sentinel data. Each property has a
 * MessagePack-CSharp Key and a MsgPack.Cli member index with the same number, so either serializer
 * writes the same array order.
 */
using System;
using MessagePack;
using MsgPack.Serialization;

namespace MagHubShared.Messaging.Messages.SentinelMessages
{
    [MessagePackObject]
    public class CommentMessageData : ISentinelMessageIncrementingData
    {
        public CommentMessageData() { }

        [MessagePackMember(0)]
        [Key(0)]
        public Int64 ObjectID { get; set; }

        [Key(1)]
        [MessagePackMember(1)]
        public Int64 CommentID { get; set; }

        [MessagePackMember(2)]
        [Key(2)]
        public Int64 DateTime { get; set; }

        [MessagePackMember(3)]
        [Key(3)]
        public string CommentValue { get; set; }

        [Key(4)]
        [MessagePackMember(4)]
        public bool Deleted { get; set; }
    }
}
