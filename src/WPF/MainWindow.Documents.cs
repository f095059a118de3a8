using IxdaRex.WPF.SessionManagement;

namespace IxdaRex.WPF
{
    /// <summary>
    /// The main window's way to the documents part's screens. A part of its own, so the main
    /// window builds while a screen it opens does not.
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
