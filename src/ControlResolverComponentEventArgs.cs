/*
 * Holds one shared static array of NetworkInterface objects, null until assigned.
 */
using System.Net.NetworkInformation;

namespace IxdaRex
{
    internal sealed class ControlResolverComponentEventArgs
    {
        internal static NetworkInterface[] nameID;
    }
}
