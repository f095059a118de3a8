/*
 * Returns the runtime type handle of Remoting.ConstructClass, resolved when the method is
 * compiled.
 */
using System;

namespace IxdaRex
{
    internal sealed class ProjectEventArgsDeviceStream
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(Remoting.ConstructClass).TypeHandle;
        }
    }
}
