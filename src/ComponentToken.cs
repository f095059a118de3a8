/*
 * Returns the runtime type handle of System.Exception.
 */
using System;

namespace IxdaRex
{
    internal sealed class ComponentToken
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(Exception).TypeHandle;
        }
    }
}
