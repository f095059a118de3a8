/*
 * Returns the runtime type handle of the WPF System.Windows.Input.ICommand interface.
 */
using System;

namespace IxdaRex
{
    internal sealed class RegistrySite
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(System.Windows.Input.ICommand).TypeHandle;
        }
    }
}
