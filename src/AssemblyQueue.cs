/*
 * Returns the runtime type handle of System.DateTime.
 */
using System;

namespace IxdaRex
{
    internal sealed class AssemblyQueue
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(DateTime).TypeHandle;
        }
    }
}
