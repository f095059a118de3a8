// Stand-in for ActiproSoftware.Windows.Controls.Docking.DockSite (Actipro Docking, served by no registry): the host
// of docked tool and document windows. It keeps the windows registered with it and raises the events the program
// handles; it arranges nothing.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
    public class DockSite : ContentControl
    {
        readonly List<DockingWindow> windows = new List<DockingWindow>();

        public IList<DockingWindow> Windows
        {
            get { return windows; }
        }

        public DocumentWindow PrimaryDocument
        {
            get { return windows.Find(w => w is DocumentWindow) as DocumentWindow; }
        }

        public event EventHandler<DockingWindowEventArgs> WindowRegistered;

        public event EventHandler<DockingWindowEventArgs> WindowAutoHidePopupOpened;

        public event EventHandler<DockingWindowsEventArgs> WindowsClosing;

        public void ActivatePrimaryDocument()
        {
            PrimaryDocument?.Activate();
        }

        internal void Register(DockingWindow window)
        {
            if (!windows.Contains(window))
            {
                windows.Add(window);
                WindowRegistered?.Invoke(this, new DockingWindowEventArgs(window));
            }
        }

        internal void OpenAutoHidePopup(DockingWindow window)
        {
            WindowAutoHidePopupOpened?.Invoke(this, new DockingWindowEventArgs(window));
        }

        internal bool Close(DockingWindow window)
        {
            var e = new DockingWindowsEventArgs(new[] { window });
            WindowsClosing?.Invoke(this, e);
            if (e.Cancel)
            {
                return false;
            }
            windows.Remove(window);
            return true;
        }
    }
}
