// Stand-in for ActiproSoftware.PropertyGrid.Wpf (served by no registry): the XAML namespace of its controls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/propgrid", "ActiproSoftware.Windows.Controls.PropertyGrid")]
