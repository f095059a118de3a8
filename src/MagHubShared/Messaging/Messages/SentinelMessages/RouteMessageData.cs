/*
 * Incrementing sentinel data for a route: its ObjectID plus an array of Int32 HostIDs, the same ID
 * type that HostMessageData uses.
 */
using System;
using MessagePack;
using MsgPack.Serialization;

namespace MagHubShared.Messaging.Messages.SentinelMessages
{
    [MessagePackObject]
    public class RouteMessageData : ISentinelMessageIncrementingData
    {
        public RouteMessageData() { }
        [MsgPack.Serialization.MessagePackMember(0)]
        [MessagePack.Key(0)]
        public Int64 ObjectID { get; set; }

        [Key(1)]
        [MessagePackMember(1)]
        public Int32[] HostIDs { get; set; }
    }
}
