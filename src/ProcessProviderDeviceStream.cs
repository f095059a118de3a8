/*
 * Returns the runtime type handle of BeforeSerialize from the Remoting namespace.
 */
using System;
using Remoting;

namespace IxdaRex
{
    internal sealed class ProcessProviderDeviceStream
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(BeforeSerialize).TypeHandle;
        }
    }
}
