/*
 * Returns the runtime type handle of System.Diagnostics.StackTrace; the method captures no stack
 * trace.
 */
using System;

namespace IxdaRex
{
    internal sealed class StreamType
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(System.Diagnostics.StackTrace).TypeHandle;
        }
    }
}
