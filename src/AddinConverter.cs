/*
 * Returns the runtime type handle of the TraceCommands type.
 */
using IxdaRex.WPF;
using System;

namespace IxdaRex
{
    internal sealed class AddinConverter
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(TraceCommands).TypeHandle;
        }
    }
}
