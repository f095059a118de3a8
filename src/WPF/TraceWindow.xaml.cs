using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Docking;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Settings;

namespace IxdaRex.WPF
{
    /// <summary>
    /// The route trace document of one collector: the control panel, the hop grid over the rows of
    /// the session's trace graph model, and the alerts tool window, over the session's view model
    /// (TraceSettings), which reaches the engine through the main window's ServerConnection.
    /// </summary>
    public partial class TraceWindow : MemoryQueue
    {
        private readonly ObservableCollection<HopRow> hopRows = new ObservableCollection<HopRow>();
        private readonly ToolWindow alertToolWindow;

        /// <summary>
        /// A trace document of the collector collectorID (null for a document with no trace yet),
        /// docked in dockSite.
        /// </summary>
        public TraceWindow(ServerConnection connection, DockSite dockSite, string collectorID)
            : base(connection, dockSite, true, false)
        {
            ICollector collector = collectorID == null ? null : connection.PingServer.GetCollectorByID(collectorID);
            DisplaySettings display = GetDisplaySettings(connection.PingServer, collector?.GetConfigurationID());
            TraceSettings = new MenuItemToken(connection.PingServer, connection.LicenseService, display,
                MainWindow.GeneralSettings ?? GeneralSettings.GetDefaults(), connection.TargetColumnDefs,
                (action, delay) => Dispatcher.BeginInvoke(DispatcherPriority.Normal, action));
            TraceSettings.IncreaseActivity += ex => MainWindow.ExceptionHandler.TestDirectory(ex);
            TraceSettings.CopyPlugin += args => Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(UpdateStatus));
            TraceSettings.TraceGraphViewModel.UncheckGroup += OnRowsUpdated;

            InitializeComponent();

            traceGrid.OpenSelection(display, TraceSettings.GeneralSettings, hopRows,
                new BitmapCollection(TraceSettings.TimeGraph, display, TraceSettings.TgvmCollection, timeGraphs, false, timeGraphScroller),
                TraceSettings.ColDefs, TraceSettings.DefaultColDefs, null, false);
            alertToolWindow = new ToolWindow(embeddedDockSite);

            if (collector != null)
            {
                TraceSettings.CloneEmulator(collector);
            }
            Title = TraceSettings.TargetHost?.PreferredName ?? collectorID;
            UpdateStatus();
        }

        /// <summary>The session's view model: its collector, target, rows and time graphs.</summary>
        public MenuItemToken TraceSettings { get; private set; }

        /// <summary>The rows the hop grid shows, one per hop of the current route, then the final row.</summary>
        public ObservableCollection<HopRow> HopRows => hopRows;

        protected override Outline ControlPanelControl => controlPanel;

        public override DockingPaneQueue TraceGrid => traceGrid;

        public override Toolbar TgvmCollection => TraceSettings.TgvmCollection;

        public override DockSite EmbeddedDockSite => embeddedDockSite;

        public override ToolWindow AlertToolWindow => alertToolWindow;

        protected override PathContext GraphTemporals => TraceSettings.TimeGraph;

        /// <summary>The engine's link came or went: the document takes input only while it is there.</summary>
        public override void IncreaseTextFile(Remoting.IClientTransport transport, bool enabled)
        {
            IsEnabled = enabled;
        }

        /// <summary>The layout a workspace keeps of this document: its session and time-graph hosts.</summary>
        protected override Seldevel.ViewModel.WindowDetails ClearBookmark()
        {
            if (!TraceSettings.HasCollector)
            {
                return null;
            }
            var details = new TraceWindowDetails { SessionID = TraceSettings.SessionID };
            details.TimeGraphHostIDs.AddRange(TraceSettings.TgvmCollection.GetAllHosts().Select(host => host.HostID));
            details.FocusPeriod = TraceSettings.TimeGraph.FocusPeriod.TotalSeconds;
            return details;
        }

        /// <summary>The document closes: the session's view model lets go of its collector.</summary>
        public override void SavePlugin()
        {
            TraceSettings.TraceGraphViewModel.UncheckGroup -= OnRowsUpdated;
            TraceSettings.Dispose();
        }

        /// <summary>
        /// Writes the session to a file: the whole session, or with saveFocusRange only the samples
        /// of the graphs' focus range.
        /// </summary>
        public async Task SplitAspect(string path, bool saveFocusRange)
        {
            using (var stream = File.Create(path))
            {
                if (saveFocusRange)
                {
                    await TraceSettings.FindEmulator(stream);
                }
                else
                {
                    await TraceSettings.ProcessVector(stream);
                }
            }
        }

        /// <summary>
        /// The trace graph model changed rows (on the engine's thread): each changed row gets its
        /// hop row in the grid, and rows past the route's end leave it.
        /// </summary>
        private void OnRowsUpdated(int rowCount, Dictionary<int, ProjectSet> updatedRows, float maxRouteLatency, bool zeroSamplesInSet)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Action(() => OnRowsUpdated(rowCount, updatedRows, maxRouteLatency, zeroSamplesInSet)));
                return;
            }
            List<ProjectSet> route = TraceSettings.TraceGraphViewModel.IncreaseActivity();
            foreach (HopRow stale in hopRows.Where(row => row.TraceGraphRow != null && !route.Contains(row.TraceGraphRow)).ToList())
            {
                hopRows.Remove(stale);
            }
            foreach (ProjectSet row in updatedRows.OrderBy(pair => pair.Key).Select(pair => pair.Value))
            {
                traceGrid.FindPackage(row, true, true).FireChangeNotifications();
                if (row.IsEndPoint)
                {
                    traceGrid.CopyOutline(row);
                }
            }
            traceGrid.AddNode(maxRouteLatency);
        }

        private void UpdateStatus()
        {
            statusText.Text = TraceSettings.Status.ToString();
        }

        /// <summary>The display settings of the trace's configuration, or the defaults.</summary>
        private static DisplaySettings GetDisplaySettings(IPingServer pingServer, string configurationID)
        {
            IBaseConfiguration configuration = configurationID == null ? null
                : pingServer.GetConfigurations().FirstOrDefault(config => config.ID == configurationID);
            return configuration == null ? DisplaySettings.GetDefaults() : new DisplaySettings(OptionsList.ReduceMethod(configuration));
        }
    }
}
