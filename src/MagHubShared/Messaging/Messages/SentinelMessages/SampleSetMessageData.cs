/*
 * Incrementing sentinel data for one set of samples: the RouteID it belongs to, the latencies as a
 * raw byte array, a timestamp as a long, whether it starts a trace, and the trace interval.
 */
using System;
using MessagePack;
using MsgPack.Serialization;

namespace MagHubShared.Messaging.Messages.SentinelMessages
{
    [MessagePackObject]
    public class SampleSetMessageData : ISentinelMessageIncrementingData
    {
        public SampleSetMessageData() { }
        [MsgPack.Serialization.MessagePackMember(0)]
        [MessagePack.Key(0)]
        public Int64 ObjectID { get; set; }

        [Key(1)]
        [MessagePackMember(1)]
        public Int64 RouteID { get; set; }

        [MessagePackMember(2)]
        [Key(2)]
        public byte[] Latencies { get; set; }

        [MessagePackMember(3)]
        [Key(3)]
        public long SampleSetDateTime { get; set; }

        [Key(4)]
        [MessagePackMember(4)]
        public Boolean IsStartTrace { get; set; }

        [Key(5)]
        [MessagePackMember(5)]
        public UInt32 TraceInterval { get; set; }
    }
}
