/*
 * Reply to a new-session request, tagged by TextFileInfo with root type SentinelMessage and
 * subtype CreateNewSessionResult. It carries the request's unique ID, a success flag, the
 * sentinel, session and Magneto identifiers, an error text, and the target address and hostname.
 */
using MessagePack;
using MsgPack.Serialization;
using IxdaRex;

namespace MagHubShared.Messaging.Messages.SentinelMessages
{
    [MessagePackObject]
    [TextFileInfo(MagHubMessageRootType.SentinelMessage, (byte)SentinelMessageType.CreateNewSessionResult)]
    public class CreateNewSessionResultMessage
    {
        /// <summary>
        /// The parameterless constructor lets both serializers create an instance before filling
        /// the keyed properties.
        /// </summary>
        public CreateNewSessionResultMessage() { }

        /// <summary>
        /// Keys are array positions on the wire, so renumbering or reusing one breaks messages
        /// exchanged with peers that use the old layout.
        /// </summary>
        [Key(0)]
        [MessagePackMember(0)]
        public string RequestUniqueID { get; set; }

        [Key(1)]
        [MessagePackMember(1)]
        public bool Successful { get; set; }

        [Key(2)]
        [MessagePackMember(2)]
        public long SentinelID { get; set; }

        [Key(3)]
        [MessagePackMember(3)]
        public string SentinelUniqueID { get; set; }

        [Key(4)]
        [MessagePackMember(4)]
        public string SessionUniqueID { get; set; }

        [Key(5)]
        [MessagePackMember(5)]
        public long SessionID { get; set; }

        [Key(6)]
        [MessagePackMember(6)]
        public string MagnetoUniqueID { get; set; }

        [Key(7)]
        [MessagePackMember(7)]
        public string ErrorMessage { get; set; }

        [Key(8)]
        [MessagePackMember(8)]
        public string TargetIPAddress { get; set; }

        [Key(9)]
        [MessagePackMember(9)]
        public string TargetHostname { get; set; }
    }
}
