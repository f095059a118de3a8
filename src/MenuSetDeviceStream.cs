/*
 * Returns the runtime type handle of WPF's DataGridCell type.
 */
namespace IxdaRex
{
    internal sealed class MenuSetDeviceStream
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(System.Windows.Controls.DataGridCell).TypeHandle;
        }
    }
}
