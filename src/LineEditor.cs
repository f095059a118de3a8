/*
 * Returns the runtime type handle of StoreStream via typeof.
 */
using System;

namespace IxdaRex
{
    sealed class LineEditor
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(StoreStream).TypeHandle;
        }
    }
}
