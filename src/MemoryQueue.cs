/*
 * Serves as an abstract base for a trace window whose subclass supplies the WPF parts: control
 * panel, trace grid, toolbar, embedded dock site and alert tool window. Once Initialized fires,
 * ConnectParts hooks those parts and the server connection's events to the handlers here, so
 * nothing is wired before the subclass has built them. Hop-list changes flow through ShowPane into
 * a lazily built AlertsPanel and through SelectSentinelForSelection into the sentinel combo box.
 * Column resizes are debounced by a shared timer before the column layout is saved as JSON, and
 * SaveConfig adds the same column states and the graph period to the subclass's window details.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Docking;
using Newtonsoft.Json;
using IxdaRex.WPF;
using Seldevel;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.ViewModel;

namespace IxdaRex
{
    public abstract class MemoryQueue : CommandEditor
    {
        #region Fields

        /// <summary>
        /// Non-null only while a column-save tick is pending; ColumnChanged creates it only when it
        /// is null and the tick clears it again, so a burst of resizes leads to one save.
        /// </summary>
        private DispatcherTimer columnStateTimer;
        /// <summary>
        /// Built when the alert auto-hide popup opens and dropped when the alert window closes or
        /// the panel is found on its default page; ShowPane does nothing while it is null.
        /// </summary>
        private AlertsPanel alertsPanel;
        private ServerConnection serverConnection;

        // WPF Controls.
        protected abstract Outline ControlPanelControl { get; }
        /// <summary>
        /// These parts, with ControlPanelControl above, are first read by ConnectParts once
        /// Initialized fires, so a subclass must have them in place by then.
        /// </summary>
        public abstract DockingPaneQueue TraceGrid { get; }
        public abstract Toolbar TgvmCollection { get; }
        public abstract DockSite EmbeddedDockSite { get; }
        public abstract ToolWindow AlertToolWindow { get; }

        #endregion

        #region Init/Teardown

        /// <summary>
        /// For XAML.
        /// </summary>
        protected MemoryQueue()
        {
        }

        /// <summary>
        /// Event wiring waits for Initialized because it reads the abstract parts, which belong to
        /// the subclass and are not in use during this constructor.
        /// </summary>
        protected MemoryQueue(ServerConnection connection, DockSite dockSite, bool firstFlag, bool secondFlag) : base(dockSite)
        {
            SerializationId = UniqueId.ToString();
            ServerConnection = connection;
            Initialized += (sender, e) => ConnectParts();
        }

        /// <summary>
        /// Once the subclass's parts exist: the dock site, the sentinel picker, the hop grid and
        /// the engine's settings and hub events are joined to the handlers below.
        /// </summary>
        private void ConnectParts()
        {
            EmbeddedDockSite.WindowRegistered += EmbeddedDockSite_WindowRegistered;
            EmbeddedDockSite.WindowsClosing += EmbeddedDockSite_WindowsClosing;
            EmbeddedDockSite.WindowAutoHidePopupOpened += EmbeddedDockSite_WindowAutoHidePopupOpened;
            // The combo box shows MainWindow's bsr collection, so the indexes chosen in
            // SelectSentinelForSelection follow that collection's order.
            ControlPanelControl.bmh.ItemsSource = MainWindow.Instance.bsr;
            ControlPanelControl.bmh.DropDownOpened += SentinelComboBox_DropDownOpened;
            ControlPanelControl.bmh.SelectionChanged += SentinelComboBox_SelectionChanged;
            // Two selection handlers run: one refreshes the alert panel's targets while it is
            // visible, the other moves the sentinel combo box to match the selected hops.
            TraceGrid.hopList.SelectionChanged += List_SelectionChanged;
            TraceGrid.hopList.SelectionChanged += (sender, e) => SelectSentinelForSelection();
            ((INotifyCollectionChanged)TraceGrid.hopList.Items).CollectionChanged += BaseTraceWindow_CollectionChanged;
            // Resizes feed the debounced save in ColumnChanged; each added hop row is annotated by
            // UpdateHopRow.
            TraceGrid.ColumnsSizeChanged += ColumnChanged;
            TraceGrid.HopRowAdded += UpdateHopRow;
            // A settings change rebuilds the trace grid menu, and a Magneto connection change
            // recomputes the Magneto panel's visibility.
            ServerConnection.PingServer.SettingsChangedEvent += SettingsChanged;
            ServerConnection.PingServer.MagnetoClientConnectionChanged += MagnetoConnectionChanged;
            // Sets the Magneto panel's visibility once at start instead of waiting for the first
            // connection event.
            RefreshControlPanel();
        }
        #endregion

        #region Public Interface

        public abstract void IncreaseTextFile(Remoting.IClientTransport transport, bool enabled);

        protected abstract Seldevel.ViewModel.WindowDetails ClearBookmark();
        /// <summary>
        /// Returns null when the subclass's ClearBookmark does; otherwise adds the grid's current
        /// column states and the graph's time period to the details it returned.
        /// </summary>
        public Seldevel.ViewModel.WindowDetails SaveConfig()
        {
            Seldevel.ViewModel.WindowDetails path = ClearBookmark();
            if (path == null)
            {
                return path;
            }

            path.ColumnDisplayStates = TraceGrid.BuildQueue();
            path.TimeGraphViewPeriod = GraphTemporals.TimeGraphPeriod;

            return path;
        }
        #endregion

        #region Graph Exposure

        protected abstract PathContext GraphTemporals { get; }

        #endregion

        #region Private/Protected Methods

        private ConnectionSet GridType
        {
            // Windows for which ViewInfo.ClearTextFile returns null use pathHandle, the
            // others userData; the column-save tick splits target and summary layouts
            // on the same test.
            get { return (ViewInfo.ClearTextFile(this) == null ? ConnectionSet.pathHandle : ConnectionSet.userData); }
        }

        private void RebuildTraceGridMenu()
        {
            TraceGrid.RebuildMenuItem();
        }

        private void MagnetoConnectionChanged(IMagnetoClientConnectionChangedArgs args)
        {
            UpdateControlPanel();
        }

        private void RefreshControlPanel()
        {
            UpdateControlPanel();
        }

        /// <summary>
        /// Any thread may call this: off the dispatcher thread it hands itself to
        /// PageSerializer.ClearTextFile with the dispatcher at Normal priority and returns, so the
        /// body runs only when CheckAccess succeeds. Being async void, a failure cannot reach a
        /// caller, so errors go to MainWindow's exception handler.
        /// </summary>
        private async void UpdateControlPanel()
        {
            if (!Dispatcher.CheckAccess())
            {
                PageSerializer.ClearTextFile(Dispatcher, new Action(UpdateControlPanel), DispatcherPriority.Normal);
                return;
            }

            // We are on the WPF thread.

            try
            {
                Grid magnetoPanel = ControlPanelControl.bmg;

                // Collapsed rather than hidden when Magneto is disabled, so the panel takes no
                // layout space.
                magnetoPanel.Visibility = (await MainWindow.Instance.PingServer.IsMagnetoEnabledAsync() ? Visibility.Visible : Visibility.Collapsed);

                ControlPanelControl.HidePage();
            }
            catch (Exception e)
            {
                MainWindow.ExceptionHandler.TestDirectory(e);
            }
        }

        /// <summary>
        /// Yields null when nothing is selected or the selected item is not a ComboBoxSentinelItem.
        /// </summary>
        public ClientSentinelInfo BuildQueue()
        {
            ComboBoxSentinelItem selectedItem = ControlPanelControl.bmh.SelectedItem as ComboBoxSentinelItem;
            return (selectedItem == null) ? null : selectedItem.SentinelInfo;
        }

        private void SentinelComboBox_DropDownOpened(Object sender, EventArgs e)
        {
            MainWindow.Instance.EnableBuilder();
        }

        /// <summary>
        /// Only the "Add a new sentinel" entry acts. Resetting to the first item raises this
        /// handler again, which returns early unless that first item is itself the add entry; the
        /// modal AddinSerializer dialog then opens with ConditionInfo.keywordsList.
        /// </summary>
        private void SentinelComboBox_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            ComboBoxSentinelItem selectedItem = (sender as ComboBox)?.SelectedItem as ComboBoxSentinelItem;
            if (selectedItem == null || selectedItem.Purpose != ComboBoxSentinelItem.ComboBoxItemPurpose.AddANewSentinel)
            {
                return;
            }

            // Force unselect the "Add a new sentinel" in the combo box.
            ControlPanelControl.bmh.SelectedItem = ControlPanelControl.bmh.Items[0];

            AddinSerializer builder = new AddinSerializer(ConditionInfo.keywordsList);
            builder.ShowDialog();
        }

        private void UpdateHopRow(HopRow hopRow)
        {
            // A missing host is looked up as id -1 and a missing collector as null.
            hopRow.HasTimeGraph = TgvmCollection.IsHostInTimegraph(hopRow.Host?.HostID ?? -1, hopRow.Collector?.CollectorID);
            // Only a host whose IsEmpty returns true skips this block; a null host makes the
            // lifted negation null, falls to ?? true and still reaches GetView. A view found for
            // the host takes the row's hop number.
            if (!hopRow?.Host?.IsEmpty() ?? true)
            {
                Toolbar designer = TgvmCollection;
                ClientCollection roster = designer.GetView(hopRow.Host);
                if (roster != null)
                {
                    roster.HopNumber = hopRow.Hop;
                }
            }
        }

        /// <summary>
        /// A null panel counts as not visible, so no refresh happens.
        /// </summary>
        private void List_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            if (AlertsPanel?.IsVisible ?? false)
            {
                ShowPane();
            }
        }

        /// <summary>
        /// Every change to the hop list's items pushes new targets to the panel, shown or not.
        /// </summary>
        private void BaseTraceWindow_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            ShowPane();
        }

        #endregion

        #region Hopping Around

        /// <summary>
        /// The first resize starts a 200 ms timer and resizes while it is pending are ignored;
        /// because the tick reads the grid when it fires, it saves the final layout. Example:
        /// resizes at 0, 50 and 150 ms give one save at about 200 ms. The tick stops and clears the
        /// timer before saving so the next resize starts a new one.
        /// </summary>
        private void ColumnChanged(GridViewColumn column)
        {
            if (columnStateTimer == null)
            {
                try
                {
                    columnStateTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
                    columnStateTimer.Tick += delegate
                                                {
                                                    columnStateTimer.Stop();
                                                    columnStateTimer = null;

                                                    // Store the column configuration.
                                                    if (ViewInfo.ClearTextFile(this) == null)
                                                    {
                                                        MethodQueue.EphemeralSettings.DefaultTargetColumnState = JsonConvert.SerializeObject(TraceGrid.BuildQueue());
                                                    }
                                                    else
                                                    {
                                                        MethodQueue.EphemeralSettings.DefaultSummaryColumnState = JsonConvert.SerializeObject(TraceGrid.BuildQueue());
                                                    }
                                                };
                    columnStateTimer.Start();
                }
                catch
                {
                }
            }
        }

        private void EmbeddedDockSite_WindowRegistered(Object sender, DockingWindowEventArgs e)
        {
            // The alert tool window is closed as soon as it registers; for a non-Free license its
            // auto-hide is queued through PageSerializer.ClearTextFile with the dispatcher rather
            // than called inline.
            if (e.Window == AlertToolWindow)
            {
                AlertToolWindow.Close();

                // Only auto-hide the alert window if licensed.
                if (MainWindow.Instance.License.EffectiveMode != LicenseStatusMode.Free)
                {
                    PageSerializer.ClearTextFile(Dispatcher, new Action(AlertToolWindow.AutoHide), DispatcherPriority.Normal);
                }
            }
        }

        /// <summary>
        /// The primary document is activated first, then the window is docked, auto-hidden and
        /// emptied, which detaches its content, such as the alert panel.
        /// </summary>
        protected void ExitSolution(ToolWindow toolWindow)
        {
            EmbeddedDockSite.ActivatePrimaryDocument();
            toolWindow.Dock();
            toolWindow.AutoHide();
            toolWindow.Content = null;
        }

        /// <summary>
        /// Any closing tool window that holds the alert panel or is the alert tool window is reset
        /// through ExitSolution, and the panel is dropped so the next popup builds a new one.
        /// </summary>
        private void EmbeddedDockSite_WindowsClosing(Object sender, DockingWindowsEventArgs e)
        {
            foreach (DockingWindow window in e.Windows)
            {
                ToolWindow alertWindow = window as ToolWindow;
                if (alertWindow != null)
                {
                    if (alertWindow.Content == AlertsPanel ||
                        window == AlertToolWindow)
                    {
                        ExitSolution(alertWindow);
                        AlertsPanel = null;

                        // Keep the alert window instead of closing it if licensed.
                        if (MainWindow.Instance.License.EffectiveMode != LicenseStatusMode.Free)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        private void EmbeddedDockSite_WindowAutoHidePopupOpened(Object sender, DockingWindowEventArgs e)
        {
            if (e.Window == AlertToolWindow)
            {
                // A panel left on its default page is discarded and rebuilt; one on another page
                // is reused as it is.
                if (AlertsPanel != null)
                {
                    if (AlertsPanel.IsOnDefaultPage())
                    {
                        AlertsPanel = null;
                    }
                }

                if (AlertsPanel == null)
                {
                    // A new panel gets the connection's screen service and GridType, so its layout
                    // kind matches the column-save test.
                    AlertsPanel = new AlertsPanel(ServerConnection.ScreenService, GridType);
                    // Must follow the assignment above, since ShowPane does nothing while
                    // AlertsPanel is null.
                    ShowPane();
                    AlertsPanel.ShowPage(StoreTree.ClearTextFile(3097));
                }

                // Reused or new, the panel becomes the window content and the popup takes the
                // panel's background.
                AlertToolWindow.Content = AlertsPanel;
                e.Window.Background = AlertsPanel.Background;
            }
        }

        #endregion

        #region Overridable

        protected virtual event Action ViewModelInitialized;

        #endregion

        #region Protected Properties

        protected AlertsPanel AlertsPanel
        {
            get { return alertsPanel; }
            set { alertsPanel = value; }
        }

        protected ServerConnection ServerConnection
        {
            get { return serverConnection; }
            set { serverConnection = value; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Targets are the TraceGraphRow of each hop row that is not the final row and whose graph
        /// row has a non-empty host; items that are not HopRow are dropped by OfType.
        /// </summary>
        protected virtual IEnumerable<ProjectSet> BatchBuildPage()
        {
            return TraceGrid.hopList.Items.OfType<HopRow>().Where(row => !row.IsFinalRow && 
                                                                                row.TraceGraphRow != null && 
                                                                                !row.TraceGraphRow.Host.IsEmpty()).Select(row => row.TraceGraphRow);
        }

        /// <summary>
        /// Same filter as BatchBuildPage, applied to the selected items only.
        /// </summary>
        protected virtual IEnumerable<ProjectSet> OpenSelection()
        {
            return TraceGrid.hopList.SelectedItems.OfType<HopRow>().Where(row => !row.IsFinalRow && 
                                                                                        row.TraceGraphRow != null && 
                                                                                        !row.TraceGraphRow.Host.IsEmpty()).Select(row => row.TraceGraphRow);
        }

        protected void ShowPane()
        {
            // Gives the panel all eligible rows and the selected eligible rows together.
            AlertsPanel?.SetTargets(BatchBuildPage(), OpenSelection());
        }

        /// <summary>
        /// Selects the sentinel matching a single selected hop, or the default sentinel.
        /// </summary>
        private void SelectSentinelForSelection()
        {
            List<ProjectSet> selection = OpenSelection().ToList();

            // If there's no selection we can do nothing.
            if (selection.Count == 0)
            {
                return;
            }
            // If there's exactly one hop selected, switch to the appropriate sentinel if possible.
            else if (selection.Count == 1)
            {
                String sentinelId;
                // An OperationCanceledException while reading the collector's sentinel id counts
                // as no id, which selects the default entry below.
                try
                {
                    sentinelId = selection[0]?.Collector?.SentinelID;
                }
                catch (OperationCanceledException)
                {
                    sentinelId = null;
                }

                // A non-null id with no matching item leaves the current selection unchanged; a
                // null id selects index 0.
                if (sentinelId != null)
                {
                    List<ComboBoxSentinelItem> objects = ControlPanelControl.bmh.Items.Cast<ComboBoxSentinelItem>().ToList();
                    // AspectTable.ReduceMethod decides whether an item's UniqueID matches the id;
                    // the first matching item wins and its index becomes the selection.
                    ComboBoxSentinelItem match = objects?.FirstOrDefault(item => AspectTable.ReduceMethod(item?.SentinelInfo?.UniqueID, sentinelId));
                    if (match != null)
                    {
                        int query = objects.IndexOf(match);
                        ControlPanelControl.bmh.SelectedIndex = query;
                        return;
                    }
                }
                else
                {
                    ControlPanelControl.bmh.SelectedIndex = 0;
                    return;
                }
            }
            // If there is more than one hop selected, use the default sentinel.
            else if (selection.Count > 1)
            {
                ControlPanelControl.bmh.SelectedIndex = 0;
                return;
            }
        }

        private void SettingsChanged(ISettingsChangedEventArgs args)
        {
            // Settings changes only rebuild the trace grid's menu here.
            RebuildTraceGridMenu();
        }

        #endregion

        #region Abstract Methods

        public abstract void SavePlugin();

        #endregion
    }
}
