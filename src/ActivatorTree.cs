/*
 * Returns the runtime type handle of int.
 */
using System;

namespace IxdaRex
{
    internal sealed class ActivatorTree
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(int).TypeHandle;
        }
    }
}
