/*
 * Returns the runtime type handle of DeviceInfoColumnType from the Seldevel.NetworkDiscovery
 * namespace, resolved when the method is compiled.
 */
using System;
using Seldevel.NetworkDiscovery;

namespace IxdaRex
{
    internal sealed class SolutionStackDeviceStream
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(DeviceInfoColumnType).TypeHandle;
        }
    }
}
