/*
 * Holds one shared static PageSerializer reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class PcitureSiteComponentEventArgs
    {
        internal static PageSerializer nameID;
    }
}
