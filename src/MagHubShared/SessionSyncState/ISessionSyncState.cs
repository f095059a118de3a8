/*
 * Defines the two ISessionSyncState records: MagnetoSessionSyncState with keys 0 to 9 and
 * SentinelSessionSyncState with keys 0 to 14. Both carry the same five Last...ID counters but at
 * different key indexes, so one serialized form cannot be read as the other. The Sentinel form
 * also holds the original target, the trace interval, configuration ID and JSON,
 * LastConfigUpdateID and GenericPacketType. Each class offers Clone for a shallow copy.
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MagHubShared.SessionSyncState
{
    [MessagePackObject(false)]
    public class MagnetoSessionSyncState : ISessionSyncState
    {
        public MagnetoSessionSyncState()
        {
        }
        /// <summary>
        /// Key 0 has no counterpart in SentinelSessionSyncState, and IsEqualTo does not compare it.
        /// </summary>
        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 MagnetoSyncStateID { get; set; }
        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public Int64 SentinelID { get; set; }
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public Int64 SessionID { get; set; }
        [MessagePack.Key(3)]
        [MsgPack.Serialization.MessagePackMember(3)]
        public string SessionUniqueID { get; set; }
        /// <summary>
        /// The counters for the five data kinds sit at keys 4 to 8. GetLastUpdateID,
        /// SetLastUpdateID and IsEqualTo read and write them through ISessionSyncState.
        /// </summary>
        [MessagePack.Key(4)]
        [MsgPack.Serialization.MessagePackMember(4)]
        public Int64 LastHostUpdateID { get; set; }
        [MessagePack.Key(5)]
        [MsgPack.Serialization.MessagePackMember(5)]
        public Int64 LastRouteID { get; set; }
        [MessagePack.Key(6)]
        [MsgPack.Serialization.MessagePackMember(6)]
        public Int64 LastSampleSetID { get; set; }
        [MessagePack.Key(7)]
        [MsgPack.Serialization.MessagePackMember(7)]
        public Int64 LastCommentUpdateID { get; set; }
        [MessagePack.Key(8)]
        [MsgPack.Serialization.MessagePackMember(8)]
        public Int64 LastExceptionBundleID { get; set; }

        [MessagePack.Key(9)]
        [MsgPack.Serialization.MessagePackMember(9)]
        public TraceStatusEnum TraceStatus { get; set; }

        /// <summary>
        /// MemberwiseClone copies the Int64 values and shares the string references, which cannot
        /// change. Setting a counter on the clone therefore leaves the original untouched.
        /// </summary>
        public MagnetoSessionSyncState Clone()
        {
            return ((MagnetoSessionSyncState) this.MemberwiseClone());
        }
    }

    [MessagePackObject(false)]
    public class SentinelSessionSyncState : ISessionSyncState
    {
        public SentinelSessionSyncState()
        {
        }

        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SentinelID { get; set; }
        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public Int64 SessionID { get; set; }
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public string SessionUniqueID { get; set; }
        [MessagePack.Key(3)]
        [MsgPack.Serialization.MessagePackMember(3)]
        public string OriginalTarget { get; set; }
        /// <summary>
        /// Stored as Int64, while the messages send the interval as UInt32. Every UInt32 fits, but
        /// an Int64 outside 0 to 4294967295 has no UInt32 form.
        /// </summary>
        [MessagePack.Key(4)]
        [MsgPack.Serialization.MessagePackMember(4)]
        public Int64 TraceInterval { get; set; }
        [MessagePack.Key(5)]
        [MsgPack.Serialization.MessagePackMember(5)]
        public TraceStatusEnum TraceStatus { get; set; }
        /// <summary>
        /// The five shared counters sit at keys 6 to 10 here, compared with keys 4 to 8 in
        /// MagnetoSessionSyncState.
        /// </summary>
        [MessagePack.Key(6)]
        [MsgPack.Serialization.MessagePackMember(6)]
        public Int64 LastHostUpdateID { get; set; }
        [MessagePack.Key(7)]
        [MsgPack.Serialization.MessagePackMember(7)]
        public Int64 LastRouteID { get; set; }
        [MessagePack.Key(8)]
        [MsgPack.Serialization.MessagePackMember(8)]
        public Int64 LastSampleSetID { get; set; }
        [MessagePack.Key(9)]
        [MsgPack.Serialization.MessagePackMember(9)]
        public Int64 LastCommentUpdateID { get; set; }
        [MessagePack.Key(10)]
        [MsgPack.Serialization.MessagePackMember(10)]
        public Int64 LastExceptionBundleID { get; set; }
        /// <summary>
        /// No SessionDataType case in SessionSyncStateExtensions maps to this counter, so
        /// GetLastUpdateID, SetLastUpdateID and IsEqualTo do not touch it.
        /// </summary>
        [MessagePack.Key(11)]
        [MsgPack.Serialization.MessagePackMember(11)]
        public Int64 LastConfigUpdateID { get; set; }
        [MessagePack.Key(12)]
        [MsgPack.Serialization.MessagePackMember(12)]
        public string ConfigurationJSON { get; set; }
        [MessagePack.Key(13)]
        [MsgPack.Serialization.MessagePackMember(13)]
        public string ConfigurationID { get; set; }

        [MessagePack.Key(14)]
        [MsgPack.Serialization.MessagePackMember(14)]
        public string GenericPacketType { get; set; }

        public SentinelSessionSyncState Clone()
        {
            return ((SentinelSessionSyncState) this.MemberwiseClone());
        }
    }
}
