/*
 * Returns the runtime type handle of bool.
 */
using System;

namespace IxdaRex
{
    internal sealed class ComponentConverter
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(bool).TypeHandle;
        }
    }
}
