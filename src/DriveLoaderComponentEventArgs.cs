/*
 * Holds one shared static DiskSite reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class DriveLoaderComponentEventArgs
    {
        internal static DiskSite nameID;
    }
}
