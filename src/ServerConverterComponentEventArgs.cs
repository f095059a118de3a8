/*
 * Narrows an object to a WPF ItemsControl. Subclasses such as ListBox match, while a null input or
 * any other type yields null.
 */
using System.Windows.Controls;
using IxdaRex.WPF.LegacyMigrations;

namespace IxdaRex
{
    internal sealed class ServerConverterComponentEventArgs
    {
        internal static ItemsControl PublishIcon(object nameID)
        {
            return nameID as ItemsControl;
        }
    }
}
