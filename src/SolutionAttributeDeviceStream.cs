/*
 * Returns the runtime type handle of AfterDeserialize from the Remoting namespace.
 */
using System;
using Remoting;

namespace IxdaRex
{
    internal sealed class SolutionAttributeDeviceStream
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(AfterDeserialize).TypeHandle;
        }
    }
}
