/*
 * Holds one shared static array of UnicastIPAddressInformation, null until assigned.
 */
using System.Net.NetworkInformation;

namespace IxdaRex
{
    internal sealed class DirectoryCollectionComponentEventArgs
    {
        internal static UnicastIPAddressInformation[] nameID;
    }
}
