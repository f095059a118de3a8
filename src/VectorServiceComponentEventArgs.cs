/*
 * Holds one shared static DeviceSettings reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class VectorServiceComponentEventArgs
    {
        internal static DeviceSettings nameID;
    }
}
