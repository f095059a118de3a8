/*
 * Holds one shared static DockingPaneToken reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class NetworkStream
    {
        internal static DockingPaneToken nameID;
    }
}
