/*
 * Casts an object to a WPF ItemsControl; ListBox, TabControl and other subclasses pass, and a null
 * input returns null.
 */
namespace IxdaRex
{
    internal sealed class ServerDesigner
    {
        internal static System.Windows.Controls.ItemsControl ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.ItemsControl)keywordsList;
        }
    }
}
