/*
 * Returns the object as a WPF ComboBoxItem, or null for any other object.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class ConnectionConverterComponentEventArgs
    {
        internal static ComboBoxItem PublishIcon(object value)
        {
            return value as ComboBoxItem;
        }
    }
}
