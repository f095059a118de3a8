/*
 * Casts an object to a WPF ListBox; other types throw InvalidCastException.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class DomainHelper
    {
        internal static ListBox PublishIcon(object value)
        {
            return (ListBox) value;
        }
    }
}
