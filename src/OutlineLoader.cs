/*
 * Hard-casts an object to a WPF GridView, throwing on other view types.
 */
namespace IxdaRex
{
    internal sealed class OutlineLoader
    {
        internal static System.Windows.Controls.GridView ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.GridView)keywordsList;
        }
    }
}
