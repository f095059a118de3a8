/*
 * Defines the message classes that implement IHubMessage, plus a handshake response class, as
 * property bags with no logic. Every property carries a MessagePack.Key and a MsgPack
 * MessagePackMember with the same integer index, so both MessagePack libraries read and write the
 * same field order. Because of the index, a property's position on the wire depends on that number
 * and not on its name, so renumbering or reusing an index changes the byte layout. Each of the
 * TextFileInfo numbers 1 to 7 appears once in this file under the HubMessage root type.
 * SentinelConnectionHandshakeResponse has no TextFileInfo, does not implement IHubMessage, and
 * carries an array of SentinelSessionSyncState.
 */
using System;
using MagHubShared.SessionSyncState;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using IxdaRex;

namespace MagHubShared.Messaging.Messages.HubMessages
{
    /// <summary>
    /// Pairs one client, identified by its type, unique ID and cluster ID, with a single IsOnline
    /// flag at key 3.
    /// </summary>
    [TextFileInfo(MagHubMessageRootType.HubMessage, 1)]
    [MessagePackObject(false)]
    public class ClientOnlineStatusChangeMessage : IHubMessage
    {
        /// <summary>
        /// The empty public constructor gives either serializer an instance whose setters it can
        /// fill; every class in this file has one.
        /// </summary>
        public ClientOnlineStatusChangeMessage() { }

        /// <summary>
        /// Only this property has StringEnumConverter, so Newtonsoft JSON writes the ClientType
        /// member name instead of its number; MessagePack still writes it under key 0.
        /// </summary>
        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ClientType ClientType { get; set; }

        /// <summary>
        /// The order of the attributes on a property has no effect. What must stay in step is the
        /// index, 1 here, which has to be equal in MessagePack.Key and MessagePackMember.
        /// </summary>
        [MsgPack.Serialization.MessagePackMember(1)]
        [MessagePack.Key(1)]
        public string ClientUniqueID { get; set; }

        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public string ClusterID { get; set; }

        [MsgPack.Serialization.MessagePackMember(3)]
        [MessagePack.Key(3)]
        public bool IsOnline { get; set; } 
    }

    /// <summary>
    /// Identifies the session in four ways: the numeric sentinel and session IDs at keys 0 and 1,
    /// and the unique ID and name at keys 2 and 3.
    /// </summary>
    [TextFileInfo(MagHubMessageRootType.HubMessage, 2)]
    [MessagePackObject(false)]
    public class SessionDeletedMessage : IHubMessage
    {
        public SessionDeletedMessage() { }
        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SentinelID { get; set; }
        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public Int64 SessionID { get; set; }
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public string SessionUniqueID { get; set; }

        /// <summary>
        /// The session's name, which the agent matches by when the hub sends no unique ID.
        /// </summary>
        [MessagePack.Key(3)]
        [MsgPack.Serialization.MessagePackMember(3)]
        public string SessionName { get; set; }
    }

    [TextFileInfo(MagHubMessageRootType.HubMessage, 3)]
    [MessagePackObject(false)]
    public class SentinelDeletedMessage : IHubMessage
    {
        public SentinelDeletedMessage() { }

        [MsgPack.Serialization.MessagePackMember(0)]
        [MessagePack.Key(0)]
        public Int64 SentinelID { get; set; }
    }

    [TextFileInfo(MagHubMessageRootType.HubMessage, 4)]
    [MessagePackObject(false)]
    public class NotificationAboutOfflineSentinelMessage : IHubMessage
    {
        public NotificationAboutOfflineSentinelMessage() { }

        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SentinelID { get; set; }
        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public Int64 SessionID { get; set; }
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public string Message { get; set; }
        [MessagePack.Key(3)]
        [MsgPack.Serialization.MessagePackMember(3)]
        public bool IsConfigured { get; set; }
    }

    /// <summary>
    /// Holds eleven fields at keys 0 to 10, including both the unique-ID and numeric forms of
    /// sentinel and session. CreateNewSessionMessage carries a subset of these under different
    /// keys, so one byte layout cannot be read as the other.
    /// </summary>
    [TextFileInfo(MagHubMessageRootType.HubMessage, 5)]
    [MessagePackObject(false)]
    public class CreateNewSessionRequestMessage : IHubMessage
    {
        public CreateNewSessionRequestMessage() { }

        [MsgPack.Serialization.MessagePackMember(0)]
        [MessagePack.Key(0)]
        public string RequestUniqueID { get; set; }

        [MsgPack.Serialization.MessagePackMember(1)]
        [MessagePack.Key(1)]
        public string SentinelUniqueID { get; set; }

        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public Int64 SentinelID { get; set; }

        [MessagePack.Key(3)]
        [MsgPack.Serialization.MessagePackMember(3)]
        public string SessionUniqueID { get; set; }

        [MessagePack.Key(4)]
        [MsgPack.Serialization.MessagePackMember(4)]
        public Int64 SessionID { get; set; }

        [MessagePack.Key(5)]
        [MsgPack.Serialization.MessagePackMember(5)]
        public string MagnetoUniqueID { get; set; }

        [MsgPack.Serialization.MessagePackMember(6)]
        [MessagePack.Key(6)]
        public string TargetDescription { get; set; }

        /// <summary>
        /// The interval is an unsigned 32-bit value, so it cannot be negative.
        /// SentinelSessionSyncState stores it as Int64, which holds every UInt32 value.
        /// </summary>
        [MessagePack.Key(7)]
        [MsgPack.Serialization.MessagePackMember(7)]
        public UInt32 TraceInterval { get; set; }

        [MessagePack.Key(8)]
        [MsgPack.Serialization.MessagePackMember(8)]
        public string ConfigID { get; set; }

        [MsgPack.Serialization.MessagePackMember(9)]
        [MessagePack.Key(9)]
        public string ConfigJson { get; set; }

        [MsgPack.Serialization.MessagePackMember(10)]
        [MessagePack.Key(10)]
        public string GenericPacketType { get; set; }
    }

    /// <summary>
    /// Reports the outcome as the Successful flag plus ErrorMessage text. SyncRequestID has the
    /// same name and type as the field in SyncSessionRequestMessage.
    /// </summary>
    [TextFileInfo(MagHubMessageRootType.HubMessage, 6)]
    [MessagePackObject(false)]
    public class SessionSyncCompletedMessage : IHubMessage
    {
        public SessionSyncCompletedMessage() { }
        [MsgPack.Serialization.MessagePackMember(0)]
        [MessagePack.Key(0)]
        public Int64 SessionID { get; set; }

        [MsgPack.Serialization.MessagePackMember(1)]
        [MessagePack.Key(1)]
        public bool Successful { get; set; }

        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public string ErrorMessage { get; set; }

        [MessagePack.Key(3)]
        [MsgPack.Serialization.MessagePackMember(3)]
        public string SyncRequestID { get; set; }
    }

    /// <summary>
    /// Names a session by its sentinel and session numbers and carries a single Disabled flag at
    /// key 2.
    /// </summary>
    [TextFileInfo(MagHubMessageRootType.HubMessage, 7)]
    [MessagePackObject(false)]
    public class AdminSessionAppropriationMessage : IHubMessage
    {
        public AdminSessionAppropriationMessage()
        {
        }

        [MessagePack.Key(0)]
        [MsgPack.Serialization.MessagePackMember(0)]
        public Int64 SentinelID { get; set; }

        [MsgPack.Serialization.MessagePackMember(1)]
        [MessagePack.Key(1)]
        public Int64 SessionID { get; set; }

        [MsgPack.Serialization.MessagePackMember(2)]
        [MessagePack.Key(2)]
        public bool Disabled { get; set; }
    }

    
    /// <summary>
    /// Carries a StreamConnectionResult, the sentinel's number and its session sync states at keys
    /// 0 to 2.
    /// </summary>
    [MessagePackObject(false)]
    public class SentinelConnectionHandshakeResponse
    {
        public SentinelConnectionHandshakeResponse() { }

        [MsgPack.Serialization.MessagePackMember(0)]
        [MessagePack.Key(0)]
        public StreamConnectionResult ConnectionResult { get; set; }

        [MessagePack.Key(1)]
        [MsgPack.Serialization.MessagePackMember(1)]
        public Int64 SentinelID { get; set; }

        /// <summary>
        /// this SessionSyncState is applicable to all Magnetos, and basically reports which sessions this Sentinel
        /// currently has on file
        /// </summary>
        [MessagePack.Key(2)]
        [MsgPack.Serialization.MessagePackMember(2)]
        public SentinelSessionSyncState[] SessionSyncStates { get; set; }

        /// <summary>
        /// AdditionalData is an opaque byte array. No code in this file builds or reads it, and it
        /// stays null unless set.
        /// </summary>
        [MsgPack.Serialization.MessagePackMember(3)]
        [MessagePack.Key(3)]
        public byte[] AdditionalData { get; set; }
    }
}
