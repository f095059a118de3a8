// Stand-in for ActiproSoftware.Windows.Controls.Docking.DocumentWindow (Actipro Docking, served by no registry): a
// docked document.
namespace ActiproSoftware.Windows.Controls.Docking
{
    public class DocumentWindow : DockingWindow
    {
        public DocumentWindow()
        {
        }

        public DocumentWindow(bool isContainerForItem)
        {
        }

        public DocumentWindow(DockSite dockSite) : base(dockSite)
        {
        }
    }
}
