/*
 * Returns the runtime type handle of ActivatorOptions, resolved when the method is compiled.
 */
using System;

namespace IxdaRex
{
    internal sealed class ResourceFactory
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(ActivatorOptions).TypeHandle;
        }
    }
}
