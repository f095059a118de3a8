// Stand-in for ActiproSoftware.Windows.Controls.Docking.DockingWindow (Actipro Docking, served by no registry): the
// base of tool and document windows, a WPF ContentControl that belongs to a DockSite.
using System;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
    public abstract class DockingWindow : ContentControl
    {
        protected DockingWindow()
        {
            UniqueId = Guid.NewGuid();
        }

        protected DockingWindow(DockSite dockSite) : this()
        {
            DockSite = dockSite;
            dockSite?.Register(this);
        }

        public DockSite DockSite { get; private set; }

        public Guid UniqueId { get; private set; }

        public string SerializationId { get; set; }

        public string Title { get; set; }

        public bool IsOpen { get; private set; }

        public bool IsActive { get; private set; }

        public void Activate()
        {
            IsOpen = true;
            IsActive = true;
            Focus();
        }

        public bool Close()
        {
            if (DockSite != null && !DockSite.Close(this))
            {
                return false;
            }
            IsOpen = false;
            IsActive = false;
            return true;
        }
    }
}
