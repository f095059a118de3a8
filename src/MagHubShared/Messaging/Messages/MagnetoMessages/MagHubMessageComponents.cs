/*
 * Defines the magneto message classes and a reflection helper that reads their DeploymentInfo
 * text. Each message is a property bag serialized at integer keys by both MessagePack libraries,
 * and the TextFileInfo numbers 1 to 11 under MagnetoMessage each appear once here. Every class
 * that implements IMagnetoMessageForSentinel puts SentinelID at key 0, and every class that also
 * implements IMagnetoMessageForSession puts SessionID at key 1. SessionSyncAckMessage and
 * RegisteredSessionsMessage implement neither interface and hold only an array of
 * MagnetoSessionSyncState. DeploymentInfoReader.GetDescription turns a message object into the
 * DeploymentInfo description on its class, or null when the class has none.
 */
using System;
using MessagePack;
using System.Reflection;
using MagHubShared.SessionSyncState;
using IxdaRex;

namespace MagHubShared.Messaging.Messages.MagnetoMessages
{
    /// <summary>
    /// The four UseProtocol flags at keys 3 to 6 are independent bools, so any combination,
    /// including all false, can be encoded. RequestGuid is a plain string, and nothing here checks
    /// its format.
    /// </summary>
    [TextFileInfo(MagHubMessageRootType.MagnetoMessage, 8)]
    [MessagePackObject(false)]
    [DeploymentInfo("view local network discovery devices")]
    public class LndRequestMessage : IMagnetoMessageForSentinel
    {
        public LndRequestMessage() { }

        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SentinelID { get; set; }
        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public string MagnetoUniqueID { get; set; }
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public string RequestGuid { get; set; }
        [MessagePack.Key(3)]
        [MsgPack.Serialization.MessagePackMember(3)]
        public bool UseProtocolSubnetPing { get; set; }
        [MessagePack.Key(4)]
        [MsgPack.Serialization.MessagePackMember(4)]
        public bool UseProtocolSsdp { get; set; }
        [MessagePack.Key(5)]
        [MsgPack.Serialization.MessagePackMember(5)]
        public bool UseProtocolZeroconf { get; set; }
        [MessagePack.Key(6)]
        [MsgPack.Serialization.MessagePackMember(6)]
        public bool UseProtocolArp { get; set; }
    }

    /// <summary>
    /// Has no protocol flags and no session; it carries only the sentinel, the magneto unique ID
    /// and a RequestGuid at keys 0 to 2.
    /// </summary>
    [TextFileInfo(MagHubMessageRootType.MagnetoMessage, 9)]
    [MessagePackObject(false)]
    [DeploymentInfo("stop local network discovery")]
    public class LndStopMessage : IMagnetoMessageForSentinel
    {
        public LndStopMessage() { }
        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SentinelID { get; set; }
        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public string MagnetoUniqueID { get; set; }

        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public string RequestGuid { get; set; }
    }

    /// <summary>
    /// SentinelID and SessionID come first at keys 0 and 1, as in the other session messages here,
    /// which places RequestUniqueID at key 2. Unlike CreateNewSessionRequestMessage, it has no
    /// SentinelUniqueID or SessionUniqueID.
    /// </summary>
    [TextFileInfo(MagHubMessageRootType.MagnetoMessage, 1)]
    [MessagePackObject(false)]
    [DeploymentInfo("create new session")]
    public class CreateNewSessionMessage : IMagnetoMessageForSentinel, IMagnetoMessageForSession
    {
        public CreateNewSessionMessage() { }
        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SentinelID { get; set; }
        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public Int64 SessionID { get; set; }
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public string RequestUniqueID { get; set; }
        [MessagePack.Key(3)]
        [MsgPack.Serialization.MessagePackMember(3)]
        public string MagnetoUniqueID { get; set; }
        [MessagePack.Key(4)]
        [MsgPack.Serialization.MessagePackMember(4)]
        public string TargetDescription { get; set; }
        [MessagePack.Key(5)]
        [MsgPack.Serialization.MessagePackMember(5)]
        public UInt32 TraceInterval { get; set; }
        [MessagePack.Key(6)]
        [MsgPack.Serialization.MessagePackMember(6)]
        public string ConfigID { get; set; }
        [MessagePack.Key(7)]
        [MsgPack.Serialization.MessagePackMember(7)]
        public string ConfigJson { get; set; }
        [MessagePack.Key(8)]
        [MsgPack.Serialization.MessagePackMember(8)]
        public string GenericPacketType { get; set; }
    }

    /// <summary>
    /// Carries only an Interval value, a UInt32 at key 2, for one sentinel and session pair.
    /// </summary>
    [TextFileInfo(MagHubMessageRootType.MagnetoMessage, 5)]
    [MessagePackObject(false)]
    [DeploymentInfo("update trace interval")]
    public class TraceIntervalMessage : IMagnetoMessageForSentinel, IMagnetoMessageForSession
    {
        public TraceIntervalMessage() { }
        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SentinelID { get; set; }
        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public Int64 SessionID { get; set; }
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public UInt32 Interval { get; set; }
    }

    /// <summary>
    /// ConfigID, ConfigJson and GenericPacketType repeat the last three fields of
    /// CreateNewSessionMessage, but at keys 2 to 4 here instead of 6 to 8.
    /// </summary>
    [TextFileInfo(MagHubMessageRootType.MagnetoMessage, 6)]
    [MessagePackObject(false)]
    [DeploymentInfo("update settings")]
    public class SetSettingsMessage : IMagnetoMessageForSentinel, IMagnetoMessageForSession
    {
        public SetSettingsMessage() { }
        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SentinelID { get; set; }
        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public Int64 SessionID { get; set; }
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public string ConfigID { get; set; }
        [MessagePack.Key(3)]
        [MsgPack.Serialization.MessagePackMember(3)]
        public string ConfigJson { get; set; }
        [MessagePack.Key(4)]
        [MsgPack.Serialization.MessagePackMember(4)]
        public string GenericPacketType { get; set; }
    }

    /// <summary>
    /// StartMessage, PauseMessage and CloseMessage share one layout: SentinelID, SessionID and an
    /// Int32 Options at keys 0 to 2. They differ only in class, TextFileInfo number and
    /// DeploymentInfo text.
    /// </summary>
    [TextFileInfo(MagHubMessageRootType.MagnetoMessage, 2)]
    [MessagePackObject(false)]
    [DeploymentInfo("start session")]
    public class StartMessage : IMagnetoMessageForSentinel, IMagnetoMessageForSession
    {
        public StartMessage() { }
        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SentinelID { get; set; }
        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public Int64 SessionID { get; set; }
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public Int32 Options { get; set; }
    }

    [TextFileInfo(MagHubMessageRootType.MagnetoMessage, 3)]
    [MessagePackObject(false)]
    [DeploymentInfo("pause session")]
    public class PauseMessage : IMagnetoMessageForSentinel, IMagnetoMessageForSession
    {
        public PauseMessage() { }
        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SentinelID { get; set; }
        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public Int64 SessionID { get; set; }
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public Int32 Options { get; set; }
    }

    [TextFileInfo(MagHubMessageRootType.MagnetoMessage, 4)]
    [MessagePackObject(false)]
    [DeploymentInfo("close session")]
    public class CloseMessage : IMagnetoMessageForSentinel, IMagnetoMessageForSession
    {
        public CloseMessage() { }
        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SentinelID { get; set; }
        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public Int64 SessionID { get; set; }
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public Int32 Options { get; set; }
    }

    /// <summary>
    /// Has no DeploymentInfo, so GetDescription returns null for it. The nested
    /// MagnetoSessionSyncState at key 3 is serialized as its own keyed array of ten fields.
    /// </summary>
    [TextFileInfo(MagHubMessageRootType.MagnetoMessage, 7)]
    [MessagePackObject(false)]
    public class SyncSessionRequestMessage : IMagnetoMessageForSentinel, IMagnetoMessageForSession
    {
        public SyncSessionRequestMessage() { }

        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SentinelID { get; set; }

        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public Int64 SessionID { get; set; }
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public string SyncRequestID { get; set; }
        [MessagePack.Key(3)]
        [MsgPack.Serialization.MessagePackMember(3)]
        public MagnetoSessionSyncState SyncState { get; set; }
    }
    
    /// <summary>
    /// Holds only an array of MagnetoSessionSyncState at key 0, which is null unless set;
    /// RegisteredSessionsMessage has the same shape.
    /// </summary>
    [TextFileInfo(MagHubMessageRootType.MagnetoMessage, 10)]
    [MessagePackObject(false)]
    public class SessionSyncAckMessage
    {
        public SessionSyncAckMessage() { }

        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public MagnetoSessionSyncState[] AckedSyncStates { get; set;}
    }
    
    [TextFileInfo(MagHubMessageRootType.MagnetoMessage, 11)]
    [MessagePackObject(false)]
    public class RegisteredSessionsMessage
    {
        public RegisteredSessionsMessage() { }
        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public MagnetoSessionSyncState[] RegisteredSessionStates { get; set; }
    }
}

namespace IxdaRex
{
    /// <summary>
    /// Reads the attribute from the object's runtime class, not from the static type at the call
    /// site, so a message passed as object still finds its own class's DeploymentInfo.
    /// </summary>
    public static class DeploymentInfoReader
    {
        public static string GetDescription(object message)
        {
            // The ?. yields null when the class has no DeploymentInfo, as with
            // SyncSessionRequestMessage, and for a StartMessage it returns "start session". A null
            // message throws NullReferenceException at GetType.
            return (message.GetType().GetTypeInfo()).GetCustomAttribute<DeploymentInfo>()?.Description;
        }
    }
}
