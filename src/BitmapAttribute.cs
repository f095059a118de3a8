/*
 * Returns the runtime type handle of System.Guid.
 */
using System;

namespace IxdaRex
{
    internal sealed class BitmapAttribute
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(Guid).TypeHandle;
        }
    }
}
