/*
 * Returns the runtime type handle of the System.TimeSpan value type.
 */
using System;

namespace IxdaRex
{
    internal sealed class ResourceLayout
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(TimeSpan).TypeHandle;
        }
    }
}
