/*
 * Returns the runtime type handle of PluginQueue via its typeof Type object.
 */
using System;

namespace IxdaRex
{
    sealed class ImageScopeDeviceStream
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(PluginQueue).TypeHandle;
        }
    }
}
