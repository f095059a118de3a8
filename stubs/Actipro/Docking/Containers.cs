// Stand-in for the layout containers of ActiproSoftware.Windows.Controls.Docking (Actipro Docking, served by no
// registry). The program names them only in casts, so they are plain WPF panels and controls.
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
    public class TabbedMdiHost : ContentControl
    {
    }

    public class SplitContainer : Grid
    {
    }

    public class ToolWindowContainer : TabControl
    {
    }
}
