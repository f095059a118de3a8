// Stand-in for ActiproSoftware.SyntaxEditor.Wpf (served by no registry): the XAML namespace of its controls, which the
// program's XAML uses for the editor and for its search view.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/syntaxeditor", "ActiproSoftware.Windows.Controls.SyntaxEditor")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/syntaxeditor", "ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives")]
