/*
 * Casts an object to a WPF RowDefinition, throwing InvalidCastException on other types.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class ActivityInvoker
    {
        internal static System.Windows.Controls.RowDefinition ReduceMethod(object keywordsList)
        {
            return (RowDefinition)keywordsList;
        }
    }
}
