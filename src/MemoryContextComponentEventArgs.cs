/*
 * Returns the length of the DeviceInfoColumnType array as nuint; for example, a five-element array
 * gives 5.
 */
using System;
using Seldevel.NetworkDiscovery;

namespace IxdaRex
{
    internal sealed class MemoryContextComponentEventArgs
    {
        internal static nuint PublishIcon(DeviceInfoColumnType[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
