/*
 * Returns the runtime type handle of the WPF System.Windows.FrameworkElement class.
 */
using System;
using System.Windows;

namespace IxdaRex
{
    internal sealed class StoreInfo
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(FrameworkElement).TypeHandle;
        }
    }
}
