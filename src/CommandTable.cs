/*
 * Returns the runtime type handle of ushort.
 */
using System;

namespace IxdaRex
{
    internal sealed class CommandTable
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(ushort).TypeHandle;
        }
    }
}
