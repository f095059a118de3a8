/*
 * Casts an object to DataGridTextColumn with as, returning null for other column types.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class ImageEventArgsStreamSettings
    {
        internal static DataGridTextColumn ClearTextFile(object currentWrapper) => currentWrapper as DataGridTextColumn;
    }
}
