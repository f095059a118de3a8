/*
 * Returns the runtime type handle of nint, the same type as System.IntPtr.
 */
using System;

namespace IxdaRex
{
    internal sealed class CommandInvoker
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(nint).TypeHandle;
        }
    }
}
