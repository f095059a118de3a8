/*
 * Casts an object to ItemsControl with as; anything else yields null.
 */
namespace IxdaRex
{
    internal sealed class DiskManagerStreamSettings
    {
        internal static System.Windows.Controls.ItemsControl ClearTextFile(object currentWrapper) => currentWrapper as System.Windows.Controls.ItemsControl;
    }
}
