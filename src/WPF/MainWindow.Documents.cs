using System.Linq;
using ActiproSoftware.Windows.Controls.Docking;
using Seldevel.Model;
using Seldevel.Persistence;

namespace IxdaRex.WPF
{
    /// <summary>
    /// The main window's way to the documents part's screens. A part of its own, so the main
    /// window builds while a screen it opens does not.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// A trace document of the engine's collector (a new trace, a session file, a stored
        /// session, a command-line target), docked in the main dock site; closed, it leaves the
        /// list of trace windows and lets go of its collector.
        /// </summary>
        partial void OpenTrace(string collectorID)
        {
            ListenToDocumentClosing();
            var trace = new TraceWindow(Connection, dockSite, collectorID);
            traceWindows.Add(trace);
            trace.Activate();
        }

        /// <summary>
        /// The documents of a squad: a trace document for each running collector that has none yet,
        /// and a summary document for each of the engine's summaries.
        /// </summary>
        partial void OpenSquad(ISquad squad)
        {
            foreach (string collectorID in PingServer.GetRunningCollectorsIDs())
            {
                if (!traceWindows.Any(window => window.TraceSettings.CollectorID == collectorID))
                {
                    OpenTrace(collectorID);
                }
            }
            foreach (ISummaryDetails details in PingServer.GetAllSummaryDetails())
            {
                if (!dockSite.Windows.OfType<SummaryWindow>().Any(window => window.SummarySettings.UniqueID == details.UniqueID))
                {
                    ListenToDocumentClosing();
                    new SummaryWindow(Connection, dockSite, PingServer.FindSummaryByUniqueID(details.UniqueID)).Activate();
                }
            }
        }

        private void ListenToDocumentClosing()
        {
            dockSite.WindowsClosing -= DockSite_WindowsClosing;
            dockSite.WindowsClosing += DockSite_WindowsClosing;
        }

        /// <summary>A document of the main dock site closes: a trace or summary lets go of the engine.</summary>
        private void DockSite_WindowsClosing(object sender, DockingWindowsEventArgs e)
        {
            foreach (MemoryQueue document in e.Windows.OfType<MemoryQueue>())
            {
                document.SavePlugin();
                traceWindows.Remove(document as TraceWindow);
            }
        }
    }
}
