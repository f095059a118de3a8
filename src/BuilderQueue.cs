/*
 * Returns the runtime type handle of ulong.
 */
using System;

namespace IxdaRex
{
    internal sealed class BuilderQueue
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(ulong).TypeHandle;
        }
    }
}
