/*
 * Returns the runtime type handle of the System.Decimal value type.
 */
using System;

namespace IxdaRex
{
    internal sealed class SelectionDesigner
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(decimal).TypeHandle;
        }
    }
}
