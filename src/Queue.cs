/*
 * Returns the runtime type handle of the non-generic System.Collections.IComparer interface, not
 * of the generic IComparer of T.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class Queue
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(System.Collections.IComparer).TypeHandle;
        }
    }
}
