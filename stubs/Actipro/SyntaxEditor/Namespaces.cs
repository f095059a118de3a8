// Stand-in for ActiproSoftware.SyntaxEditor.Wpf (served by no registry): namespaces the program imports but of which
// it uses no type; each holds only an internal marker that makes the namespace exist.
namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Print { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Implementation { internal static class NamespaceMarker { } }
