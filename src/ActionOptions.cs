/*
 * Returns the object as a WPF ContextMenu, or null when it is anything else.
 */
namespace IxdaRex
{
    internal sealed class ActionOptions
    {
        internal static System.Windows.Controls.ContextMenu ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Windows.Controls.ContextMenu;
        }
    }
}
