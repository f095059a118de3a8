// Stand-in for ActiproSoftware.Windows.Controls.PropertyGrid.PropertyGrid (Actipro PropertyGrid, served by no
// registry): a list of name/value rows, here a WPF ItemsControl holding PropertyGridPropertyItem rows.
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.PropertyGrid
{
    public class PropertyGrid : ItemsControl
    {
    }
}
