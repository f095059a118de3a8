// Stand-in for ActiproSoftware.Windows.Controls.DataGrid.ThemedDataGrid (Actipro DataGrid, served by no registry):
// Actipro's themed look over the WPF DataGrid, so here the WPF DataGrid itself.
namespace ActiproSoftware.Windows.Controls.DataGrid
{
    public class ThemedDataGrid : System.Windows.Controls.DataGrid
    {
    }
}
