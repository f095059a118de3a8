/*
 * Byte-sized message root kinds numbered 1 to 3; a zero byte matches no member.
 */
namespace MagHubShared
{
    public enum MagHubMessageRootType : byte
    {
        HubMessage = 1,
        SentinelMessage,
        MagnetoMessage
    }
}
