/*
 * Allocates a DeviceInfoColumnType array of the given length with default elements; negative
 * lengths throw.
 */
namespace IxdaRex
{
    internal sealed class ClientProviderDeviceStream
    {
        internal static Seldevel.NetworkDiscovery.DeviceInfoColumnType[] ReduceMethod(int keywordsList)
        {
            return new Seldevel.NetworkDiscovery.DeviceInfoColumnType[keywordsList];
        }
    }
}
