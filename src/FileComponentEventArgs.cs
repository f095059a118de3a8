/*
 * Returns the object as a WPF ListView, or null otherwise.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class FileComponentEventArgs
    {
        internal static ListView PublishIcon(object value)
        {
            return value as ListView;
        }
    }
}
