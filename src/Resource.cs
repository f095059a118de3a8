/*
 * Returns the runtime type handle of System.Object, the root of every managed type.
 */
using System;

namespace IxdaRex
{
    internal sealed class Resource
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(object).TypeHandle;
        }
    }
}
