/*
 * Incrementing sentinel data that wraps an exception bundle as a JSON string. Like the other
 * incrementing data types, it puts ObjectID at position 0.
 */
using System;
using MessagePack;
using MsgPack.Serialization;

namespace MagHubShared.Messaging.Messages.SentinelMessages
{
    [MessagePackObject]
    public class ExceptionBundleMessageData : ISentinelMessageIncrementingData
    {
        public ExceptionBundleMessageData() { }
        [MsgPack.Serialization.MessagePackMember(0)]
        [MessagePack.Key(0)]
        public Int64 ObjectID { get; set; }

        [Key(1)]
        [MessagePackMember(1)]
        public string ExceptionBundleJson { get; set; }
    }
}
