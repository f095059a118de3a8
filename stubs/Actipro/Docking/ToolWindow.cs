// Stand-in for ActiproSoftware.Windows.Controls.Docking.ToolWindow (Actipro Docking, served by no registry): a tool
// window that is docked or auto-hidden at the edge of its DockSite.
namespace ActiproSoftware.Windows.Controls.Docking
{
    public class ToolWindow : DockingWindow
    {
        public ToolWindow()
        {
        }

        public ToolWindow(DockSite dockSite) : base(dockSite)
        {
        }

        public bool IsAutoHidden { get; private set; }

        public void Dock()
        {
            IsAutoHidden = false;
        }

        public void AutoHide()
        {
            IsAutoHidden = true;
        }
    }
}
