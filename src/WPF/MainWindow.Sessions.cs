using IxdaRex.WPF.SessionManagement;

namespace IxdaRex.WPF
{
    /// <summary>
    /// The main window's session browser. A part of its own, so the trace documents open while
    /// the browser's window does not build.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// The session browser: the sessions the engine has stored; an opened one becomes a trace
        /// document.
        /// </summary>
        partial void OpenSessionBrowser()
        {
            new ServerProvider(new SessionManagementViewModel(Connection, collectorID => OpenTrace(collectorID))).ShowDialog();
        }
    }
}
