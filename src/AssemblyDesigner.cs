/*
 * Casts an object to a WPF TreeViewItem, throwing InvalidCastException on other types.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class AssemblyDesigner
    {
        internal static TreeViewItem ReduceMethod(object keywordsList)
        {
            return (TreeViewItem)keywordsList;
        }
    }
}
