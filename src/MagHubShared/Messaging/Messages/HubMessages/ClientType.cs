/*
 * Byte-sized client kinds: Sentinel is 0 and Magneto is 1, by implicit numbering.
 */
namespace MagHubShared.Messaging.Messages.HubMessages
{
    public enum ClientType : byte
    {
        Sentinel,
        Magneto
    }
}
