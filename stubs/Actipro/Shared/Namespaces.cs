// Stand-in for ActiproSoftware.Shared.Wpf (Actipro's shared library and themes, served by no registry).
// The program imports these namespaces (cast-helper files carry the usings of the build they came from) but uses no
// type of them, so each holds only an internal marker that makes the namespace exist.
namespace ActiproSoftware.Windows.Themes { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Media { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Media.Imaging { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Media.Imaging.IconEffects { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Documents { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Input { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Data { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Collections { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Controls.Core { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Controls.Cells { internal static class NamespaceMarker { } }
