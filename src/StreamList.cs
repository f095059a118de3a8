/*
 * Returns the runtime type handle of DockingPaneType, resolved when the method is compiled.
 */
using System;

namespace IxdaRex
{
    internal sealed class StreamList
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(DockingPaneType).TypeHandle;
        }
    }
}
