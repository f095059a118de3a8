/*
 * Casts an object to a WPF TextBox; other types raise InvalidCastException, null passes through.
 */
using System.ComponentModel.DataAnnotations;
using System.Windows.Controls;

namespace IxdaRex
{
    sealed class EmulatorDesigner
    {
        internal static TextBox ReduceMethod (object keywordsList)
        {
            return (TextBox)keywordsList;
        }
    }
}
