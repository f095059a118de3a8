/*
 * Casts an object to a WPF ContextMenu; a null input returns null, and other types throw.
 */
namespace IxdaRex
{
    internal sealed class SolutionDesigner
    {
        internal static System.Windows.Controls.ContextMenu ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.ContextMenu)keywordsList;
        }
    }
}
