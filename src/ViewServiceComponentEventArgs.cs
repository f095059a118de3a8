/*
 * Returns the length of the UnicastIPAddressInformation array as nuint; for example, one address
 * gives 1.
 */
using System;
using System.Net.NetworkInformation;

namespace IxdaRex
{
    internal sealed class ViewServiceComponentEventArgs
    {
        internal static nuint PublishIcon(UnicastIPAddressInformation[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
