/*
 * Allocates a DeviceInfoColumnType array of the given length with each slot at its type's default
 * value.
 */
using Seldevel.NetworkDiscovery;

namespace IxdaRex
{
    internal sealed class IconHelperComponentEventArgs
    {
        internal static DeviceInfoColumnType[] PublishIcon(int nameID)
        {
            return new DeviceInfoColumnType[nameID];
        }
    }
}
