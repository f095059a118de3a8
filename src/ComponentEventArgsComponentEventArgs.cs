/*
 * Returns the runtime type handle of DeviceInfoColumnType, resolved statically through typeof.
 */
using System;
using Seldevel.NetworkDiscovery;

namespace IxdaRex
{
    internal sealed class ComponentEventArgsComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(DeviceInfoColumnType).TypeHandle;
        }
    }
}
