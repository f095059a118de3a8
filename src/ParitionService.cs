/*
 * Callback signature that takes one PacketInformation packet and returns nothing.
 */
namespace IxdaRex
{
    public delegate void PartitionService(Seldevel.PacketGenerator.PacketInformation packet);
}
