/*
 * Casts an object to a WPF Viewbox; null passes through and other types raise
 * InvalidCastException.
 */
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace IxdaRex
{
    sealed class LineDesigner
    {
        internal static System.Windows.Controls.Viewbox ReduceMethod (object keywordsList)
        {
            return (System.Windows.Controls.Viewbox)keywordsList;
        }
    }
}
