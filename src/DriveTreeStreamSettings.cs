/*
 * Casts an object to ComboBoxItem with as, returning null for anything else.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class DriveTreeStreamSettings
    {
        internal static ComboBoxItem ClearTextFile(object currentWrapper) => currentWrapper as ComboBoxItem;
    }
}
