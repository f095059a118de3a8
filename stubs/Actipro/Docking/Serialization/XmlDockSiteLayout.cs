// Stand-in for ActiproSoftware.Windows.Controls.Docking.Serialization.XmlDockSiteLayout (Actipro Docking, served by no
// registry): the saved layout of a DockSite, which the program stores as JSON inside a workspace file.
namespace ActiproSoftware.Windows.Controls.Docking.Serialization
{
    public class XmlDockSiteLayout
    {
    }
}
