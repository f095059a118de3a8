/*
 * Returns the runtime type handle of sbyte, the signed 8-bit integer.
 */
using System;

namespace IxdaRex
{
    internal sealed class ActivityEventArgs
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(sbyte).TypeHandle;
        }
    }
}
