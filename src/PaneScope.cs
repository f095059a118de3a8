/*
 * Casts an object to a WPF Hyperlink. A null input stays null, and an object of any other type
 * throws InvalidCastException.
 */
using ActiproSoftware.Windows.Controls.Docking;
using System.Windows.Documents;
using System.Windows;

namespace IxdaRex
{
    internal sealed class PaneScope
    {
        internal static Hyperlink PublishIcon(object nameID)
        {
            return (Hyperlink)nameID;
        }
    }
}
