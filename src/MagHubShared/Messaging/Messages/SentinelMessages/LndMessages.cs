/*
 * Holds two sentinel messages for an Lnd request, each tagged by TextFileInfo with its own
 * SentinelMessageType subtype. LndRequestAcceptedMessage acknowledges a request, and
 * LndDataMessage returns its results as an array of LndDeviceData. Both put SentinelID,
 * RequestGuid and MagnetoUniqueID at keys 0 to 2, so these identifiers sit at the same positions
 * in both messages.
 */
using MessagePack;
using MsgPack.Serialization;
using IxdaRex;

namespace MagHubShared.Messaging.Messages.SentinelMessages
{
    [MessagePackObject]
    [TextFileInfo(MagHubMessageRootType.SentinelMessage, (byte)SentinelMessageType.LndRequestAccepted)]
    public class LndRequestAcceptedMessage
    {
        public LndRequestAcceptedMessage()
        {

        }
        [Key(0)]
        [MessagePackMember(0)]
        public long SentinelID { get; set; }

        [Key(1)]
        [MessagePackMember(1)]
        public string RequestGuid { get; set; }

        [Key(2)]
        [MessagePackMember(2)]
        public string MagnetoUniqueID { get; set; }
    }
    [MessagePackObject]
    [TextFileInfo(MagHubMessageRootType.SentinelMessage, (byte)SentinelMessageType.LndData)]
    public class LndDataMessage
    {
        public LndDataMessage()
        {

        }
        [Key(0)]
        [MessagePackMember(0)]
        public long SentinelID { get; set; }

        [Key(1)]
        [MessagePackMember(1)]
        public string RequestGuid { get; set; }

        [Key(2)]
        [MessagePackMember(2)]
        public string MagnetoUniqueID { get; set; }

        /// <summary>
        /// Each element is serialized with LndDeviceData's own keyed layout, nested inside this
        /// message's array.
        /// </summary>
        [Key(3)]
        [MessagePackMember(3)]
        public LndDeviceData[] LndDevices { get; set; }
    }

    /// <summary>
    /// Describes one device entry with no TextFileInfo of its own. DiscoveryProtocols and
    /// Descriptions are string arrays, so a device can list several of each.
    /// </summary>
    [MessagePackObject]
    public class LndDeviceData
    {
        public LndDeviceData() { }

        [Key(0)]
        [MessagePackMember(0)]
        public string IP { get; set; }

        [Key(1)]
        [MessagePackMember(1)]
        public string MacVendorInfo { get; set; }

        [Key(2)]
        [MessagePackMember(2)]
        public string MacAddress { get; set; }

        [Key(3)]
        [MessagePackMember(3)]
        public float ResponseLatency { get; set; }

        [Key(4)]
        [MessagePackMember(4)]
        public string[] DiscoveryProtocols { get; set; }

        [Key(5)]
        [MessagePackMember(5)]
        public string[] Descriptions  { get; set; }

        [Key(6)]
        [MessagePackMember(6)]
        public string Hostname { get; set; }
    }
}
