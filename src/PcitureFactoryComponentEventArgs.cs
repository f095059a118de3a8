/*
 * Returns the length of the NetworkInterface array as nuint; for example, two adapters give 2.
 */
using System;
using System.Net.NetworkInformation;

namespace IxdaRex
{
    internal sealed class PcitureFactoryComponentEventArgs
    {
        internal static nuint PublishIcon(NetworkInterface[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
