/*
 * Returns the runtime type handle of the WPF RoutedEventHandler delegate type.
 */
using System.Windows;

namespace IxdaRex
{
    internal sealed class ActivityEditor
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(RoutedEventHandler).TypeHandle;
        }
    }
}
