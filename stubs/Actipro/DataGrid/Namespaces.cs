// Stand-in for ActiproSoftware.DataGrid.Contrib.Wpf (served by no registry): namespaces the program imports but of
// which it uses no type; each holds only an internal marker that makes the namespace exist.
namespace ActiproSoftware.Windows.Controls.DataGrid.Converters { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Controls.DataGrid.Grouping { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Controls.DataGrid.Filtering { internal static class NamespaceMarker { } }
