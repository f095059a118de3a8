/*
 * Casts an object to a WPF StackPanel; other panels raise InvalidCastException.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace IxdaRex
{
    sealed class MenuItemDictionary
    {
        internal static StackPanel ReduceMethod (object keywordsList)
        {
            return (StackPanel)keywordsList;
        }
    }
}
