using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Docking;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Settings;

namespace IxdaRex.WPF
{
    /// <summary>
    /// The summary document: one row per host of an engine summary (several traces' hosts side
    /// by side), over the summary's view model (SummarySettings), which reaches the engine through
    /// the main window's ServerConnection.
    /// </summary>
    public partial class SummaryWindow : MemoryQueue
    {
        private readonly ObservableCollection<HopRow> hopRows = new ObservableCollection<HopRow>();
        private readonly ToolWindow alertToolWindow;

        public SummaryWindow(ServerConnection connection, DockSite dockSite, ISummary summary)
            : base(connection, dockSite, false, true)
        {
            SummarySettings = new DialogToken(connection.PingServer, summary, DisplaySettings.GetDefaults(),
                MainWindow.GeneralSettings ?? GeneralSettings.GetDefaults(), connection.SummaryColumnDefs,
                connection.License.EffectiveMode, true);
            SummarySettings.IncreaseActivity += ex => MainWindow.ExceptionHandler.TestDirectory(ex);

            InitializeComponent();

            traceGrid.OpenSelection(SummarySettings.DisplaySettings, SummarySettings.GeneralSettings, hopRows,
                new BitmapCollection(SummarySettings.TimeGraph, SummarySettings.DisplaySettings, SummarySettings.TgvmCollection, timeGraphs, true, timeGraphScroller),
                SummarySettings.ColDefs, SummarySettings.DefaultColDefs, null, true, new StubInfo(SummarySettings, Dispatcher));
            alertToolWindow = new ToolWindow(embeddedDockSite);

            // Item changes reach the grid on the dispatcher, batched by the view model.
            SummarySettings.SearchSelection(
                action => Dispatcher.BeginInvoke(DispatcherPriority.Normal, action),
                OnItemChanged,
                () => traceGrid.CheckAspect());
            SummarySettings.AddOptions();
            foreach (DeploymentInvoker item in SummarySettings.TestDirectory())
            {
                traceGrid.FindPackage(item.ul, false, false);
            }
            Title = SummarySettings.Name;
        }

        /// <summary>The summary's view model: its items, their rows and the time graphs.</summary>
        public DialogToken SummarySettings { get; private set; }

        protected override Outline ControlPanelControl => byq;

        public override DockingPaneQueue TraceGrid => traceGrid;

        public override Toolbar TgvmCollection => SummarySettings.TgvmCollection;

        public override DockSite EmbeddedDockSite => embeddedDockSite;

        public override ToolWindow AlertToolWindow => alertToolWindow;

        protected override PathContext GraphTemporals => SummarySettings.TimeGraph;

        public override void IncreaseTextFile(Remoting.IClientTransport transport, bool enabled)
        {
            IsEnabled = enabled;
        }

        /// <summary>The layout a workspace keeps of this summary: its ID, hosts and time graphs.</summary>
        protected override Seldevel.ViewModel.WindowDetails ClearBookmark()
        {
            var details = new SummaryWindowDetails
            {
                IsAllTargets = SummarySettings.IsAllTargets,
                SummaryUniqueID = SummarySettings.UniqueID,
                TraceInterval = SummarySettings.UpdateMemory().TotalSeconds,
            };
            foreach (DeploymentInvoker item in SummarySettings.TestDirectory())
            {
                details.Items.Add(new Seldevel.ViewModel.SummaryHostDetails
                {
                    SessionID = item.Collector?.SessionID,
                    HostID = item.ul.Host.HostID,
                    ShowTimeGraph = SummarySettings.TgvmCollection.IsHostInTimegraph(item.ul.Host),
                });
            }
            return details;
        }

        /// <summary>The document closes: the summary's view model stops its updates.</summary>
        public override void SavePlugin()
        {
            SummarySettings.Dispose();
        }

        /// <summary>A summary item was added, removed or changed: its row follows.</summary>
        private void OnItemChanged(DockingPaneToken change)
        {
            ProjectSet row = change.TargetItem.ul;
            if (change.Change == SummaryChangeType.HostRemoved)
            {
                HopRow gone = hopRows.FirstOrDefault(hopRow => hopRow.TraceGraphRow == row);
                if (gone != null)
                {
                    hopRows.Remove(gone);
                }
                return;
            }
            traceGrid.FindPackage(row, false, false).FireChangeNotifications();
        }
    }
}
