/*
 * Returns the runtime type handle of float.
 */
using System;

namespace IxdaRex
{
    internal sealed class BuilderStack
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(float).TypeHandle;
        }
    }
}
