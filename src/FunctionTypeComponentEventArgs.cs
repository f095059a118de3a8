/*
 * Holds one shared static DeviceService reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class FunctionTypeComponentEventArgs
    {
        internal static DeviceService nameID;
    }
}
