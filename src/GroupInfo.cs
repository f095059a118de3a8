/*
 * Casts an object to a WPF DockPanel; null passes through and any other element, even another
 * Panel, raises InvalidCastException.
 */
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MetaUI;

namespace IxdaRex
{
    sealed class GroupInfo
    {
        internal static System.Windows.Controls.DockPanel ReduceMethod (object keywordsList)
        {
            return (System.Windows.Controls.DockPanel)keywordsList;
        }
    }
}
