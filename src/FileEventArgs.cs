/*
 * Casts an object to a WPF ComboBoxItem, throwing InvalidCastException for other types.
 */
namespace IxdaRex
{
    sealed class FileEventArgs
    {
        internal static System.Windows.Controls.ComboBoxItem ReduceMethod (object keywordsList)
        {
            return (System.Windows.Controls.ComboBoxItem)keywordsList;
        }
    }
}
