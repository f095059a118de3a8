/*
 * Converts an object to a WPF GridView with as, so other ListView views, or a null input, give
 * null.
 */
namespace IxdaRex
{
    internal sealed class SelectionManager
    {
        internal static System.Windows.Controls.GridView ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Windows.Controls.GridView;
        }
    }
}
