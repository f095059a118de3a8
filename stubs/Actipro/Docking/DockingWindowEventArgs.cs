// Stand-in for the event arguments of ActiproSoftware.Windows.Controls.Docking (Actipro Docking, served by no
// registry): the window (or windows) an event of the DockSite is about.
using System;
using System.Collections.Generic;

namespace ActiproSoftware.Windows.Controls.Docking
{
    public class DockingWindowEventArgs : EventArgs
    {
        public DockingWindowEventArgs(DockingWindow window)
        {
            Window = window;
        }

        public DockingWindow Window { get; private set; }
    }

    public class DockingWindowsEventArgs : EventArgs
    {
        public DockingWindowsEventArgs(IEnumerable<DockingWindow> windows)
        {
            Windows = new List<DockingWindow>(windows);
        }

        public IList<DockingWindow> Windows { get; private set; }

        public bool Cancel { get; set; }
    }
}
