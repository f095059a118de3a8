/*
 * Casts an object to a WPF ButtonBase, so Button, ToggleButton, RadioButton and CheckBox all pass,
 * and a null input returns null.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class StoreOptions
    {
        internal static System.Windows.Controls.Primitives.ButtonBase ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.Primitives.ButtonBase)keywordsList;
        }
    }
}
