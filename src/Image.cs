/*
 * Returns the runtime type handle of the 16-bit signed integer type.
 */
using System;

namespace IxdaRex
{
    sealed class Image
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(short).TypeHandle;
        }
    }
}
