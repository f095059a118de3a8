/*
 * Casts an object to DataGrid with as, yielding null on a type mismatch.
 */
namespace IxdaRex
{
    internal sealed class DiskQueue
    {
        internal static System.Windows.Controls.DataGrid ClearTextFile(object currentWrapper) => currentWrapper as System.Windows.Controls.DataGrid;
    }
}
