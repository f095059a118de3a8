/*
 * Casts an object to PcitureTree with an explicit cast, so an object of any other type throws
 * InvalidCastException.
 */
using System.Windows;
using ActiproSoftware.Windows.Controls.DataGrid;
using ActiproSoftware.Windows.Controls.DataGrid.Converters;

namespace IxdaRex
{
    internal sealed class PathSettingsComponentEventArgs
    {
        internal static PcitureTree PublishIcon(object nameID)
        {
            return (PcitureTree)nameID;
        }
    }
}
