/*
 * Returns the runtime type handle of IxdaRex.WPF.AppArguments, imported under an alias and
 * resolved when the method is compiled.
 */
using System;
using AppArguments = IxdaRex.WPF.AppArguments;

namespace IxdaRex
{
    internal sealed class SelectionStream
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(AppArguments).TypeHandle;
        }
    }
}
