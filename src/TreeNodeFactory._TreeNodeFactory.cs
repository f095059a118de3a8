/*
 * Abstract base for trace document windows. Derived classes supply the trace grid, toolbar,
 * embedded dock site, alert tool window and control panel, and this class adds shared behaviour
 * around them. An alerts panel inside an auto-hide tool window is built lazily when its popup
 * opens. SearchSelection then feeds the panel the grid's qualifying rows and the selected ones.
 * Closing that window parks it again, and the close is cancelled unless the license mode is Free.
 * The class also keeps the sentinel combo box in step with the grid selection, shows or collapses
 * the sentinel panel on the UI thread, and saves column state after a 200 ms debounce.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Docking;
using Newtonsoft.Json;
using IxdaRex.WPF;
using Seldevel.Controller;
using Seldevel.Licensing;
namespace IxdaRex
{
    public abstract partial class TreeNodeFactory : ConditionEventArgs
    {
        /// <summary>
        /// Non-null only while a column-state save is pending, because the Tick handler clears it
        /// again.
        /// </summary>
        private DispatcherTimer columnStateTimer;
        
        protected virtual event Action ViewModelInitialized;

        /// <summary>
        /// Built on demand when the alert popup opens. It is set back to null when that popup finds
        /// it on its default page or when its window closes, so it is rebuilt next time.
        /// </summary>
        protected IxdaRex.WPF.AlertsPanel AlertsPanel { get; set; }
        
        protected ServerConnection ServerConnection { get; set; }

        protected abstract Outline ControlPanelControl { get; }
        
        protected TreeNodeFactory()
        {
        }
        
        protected TreeNodeFactory(ServerConnection connection, DockSite dockSite, bool firstOption, bool secondOption)
            : base(dockSite)
        {
            // The serialization id reuses the base window's UniqueId as a string.
            SerializationId = base.UniqueId.ToString();
            ServerConnection = connection;
            // PageList carries the two constructor flags and this window into the MenuHelper.
            PageList pageList = new PageList();
            pageList.secondOption = secondOption;
            pageList.firstOption = firstOption;
            pageList.owner = this;
            MenuHelper menu = new MenuHelper
            {
                options = pageList
            };
            // templateWindow comes from a MainWindow lookup that receives this window's runtime
            // type.
            menu.templateWindow = Function.ReduceMethod(MainWindow.Instance.UncheckGroup(this.GetType()));
            ViewModelInitialized += menu.ReduceMethod;
            // menu.UncheckGroup runs on the WPF Initialized event, and menu.ReduceMethod runs when
            // ViewModelInitialized is raised.
            Initialized += menu.UncheckGroup;
        }
        
        public abstract EmulatorHelper TraceGrid { get; }
        
        public abstract Toolbar TgvmCollection { get; }
        
        public abstract DockSite EmbeddedDockSite { get; }
        
        public abstract ToolWindow AlertToolWindow { get; }
        
        public abstract void LoadPackage(Remoting.IClientTransport transport, bool enabled);

        protected abstract Seldevel.ViewModel.WindowDetails ClearOutline();

        protected abstract PathContext GraphTemporals { get; }

        public abstract void UnregisterView();
        
        /// <summary>
        /// A null result from NodeStream.ReduceMethod(this) selects pathHandle, and anything else
        /// selects userData. ColumnStateTimer_Tick uses the same test to pick its setting.
        /// </summary>
        private ConnectionSet AlertsConnectionSet
        {
            get
            {
                var window = NodeStream.ReduceMethod(this);
                ConnectionSet connectionSet;
                if (window == null)
                {
                    connectionSet = ConnectionSet.pathHandle;
                }
                else
                {
                    connectionSet = ConnectionSet.userData;
                }
                return connectionSet;
            }
        }
        
        private void RefreshTraceGrid()
        {
            TraceGrid.SplitClient();
        }
        
        private void OnMagnetoConnectionChanged(IMagnetoClientConnectionChangedArgs args)
        {
            UpdateSentinelPanel();
        }
        
        private void OnMagnetoStateChanged()
        {
            UpdateSentinelPanel();
        }
        
        private async void UpdateSentinelPanel()
        {
            // Off the UI thread, the method hands itself to PathLayout.ReduceMethod along with the
            // Dispatcher and returns, so the body below runs only when CheckAccess is true.
            if (!Dispatcher.CheckAccess())
            {
                PathLayout.ReduceMethod(Dispatcher, new Action(UpdateSentinelPanel), DispatcherPriority.Normal);
                return;
            }
            // Because the method is async void, failures here, including those from the awaited
            // ping, are caught and passed to TestDirectory rather than left to escape.
            try
            {
                Grid sentinelPanel = ControlPanelControl.bmg;
                // Without ConfigureAwait, the continuation resumes on the dispatcher thread, so
                // setting Visibility after the await stays on the UI thread.
                sentinelPanel.Visibility = await MainWindow.Instance.PingServer.IsMagnetoEnabledAsync() ? Visibility.Visible : Visibility.Collapsed;
                ControlPanelControl.HidePage();
            }
            catch (Exception exception)
            {
                MainWindow.ExceptionHandler.TestDirectory(exception);
            }
        }

        /// <summary>
        /// Returns null when nothing is selected or when the selected item is not a
        /// ComboBoxSentinelItem.
        /// </summary>
        public ClientSentinelInfo DisconnectLine()
        {
            ComboBoxSentinelItem comboBoxSentinelItem = ControlPanelControl.bmh.SelectedItem as ComboBoxSentinelItem;
            ClientSentinelInfo result;
            if (comboBoxSentinelItem == null)
            {
                result = null;
            }
            else
            {
                result = comboBoxSentinelItem.SentinelInfo;
            }
            return result;
        }
        
        private void SentinelComboBox_DropDownOpened(object sender, EventArgs e)
        {
            MainWindow.Instance.TestProcess();
        }
        
        private void SentinelComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            object item;
            if (comboBox == null)
            {
                item = null;
            }
            else
            {
                item = comboBox.SelectedItem;
            }
            // Only the "add a new sentinel" item acts. A null sender, a null selection or an
            // ordinary sentinel item gives a different purpose and returns.
            if ((item as ComboBoxSentinelItem)?.Purpose != ComboBoxSentinelItem.ComboBoxItemPurpose.AddANewSentinel)
            {
                return;
            }
            // Selection is reset to the first item before the dialog opens, so the add item never
            // stays selected. The SelectionChanged this raises returns early unless item 0 is
            // itself the add item.
            ControlPanelControl.bmh.SelectedItem = ControlPanelControl.bmh.Items[0];
            AddinSerializer sentinelDialog = new AddinSerializer(ConditionInfo.keywordsList);
            sentinelDialog.ShowDialog();
        }

        private void UpdateHopRow(HopRow row)
        {
            int hostId;
            // -1 stands for a row with no host.
            if (row.Host == null)
            {
                hostId = -1;
            }
            else
            {
                hostId = row.Host.HostID;
            }
            string collectorId;
            if (row.Collector == null)
            {
                collectorId = ConditionStream.keywordsList;
            }
            else
            {
                collectorId = row.Collector.CollectorID;
            }
            row.HasTimeGraph = TgvmCollection.DeleteDevice(hostId, collectorId);
            // Only a host whose IsEmpty returns true is skipped, so a null Host still reaches
            // ExtractAssembly.
            if (row?.Host?.IsEmpty() != true)
            {
                ClientCollection entry = TgvmCollection.ExtractAssembly(row.Host);
                if (entry != null)
                {
                    // The row's hop number is copied into the matching toolbar entry, if one is
                    // found.
                    entry.HopNumber = row.Hop;
                }
            }
        }

        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Targets are refreshed only when the panel exists and is visible.
            if (AlertsPanel?.IsVisible == true)
            {
                SearchSelection();
            }
        }

        private void BaseTraceWindow_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SearchSelection();
        }
        
        /// <summary>
        /// The first call starts a 200 ms timer. Later calls before it ticks do nothing, so a burst
        /// of column changes saves only once.
        /// </summary>
        private void ScheduleColumnStateSave(GridViewColumn column)
        {
            if (this.columnStateTimer == null)
            {
                try
                {
                    this.columnStateTimer = new DispatcherTimer
                    {
                        Interval = TimeSpan.FromMilliseconds(200.0)
                    };
                    this.columnStateTimer.Tick += ColumnStateTimer_Tick;
                    this.columnStateTimer.Start();
                }
                catch
                {
                }
            }
        }
        
        private void EmbeddedDockSite_WindowRegistered(object sender, DockingWindowEventArgs e)
        {
            // The alert window is closed as soon as it registers. For non-Free licenses it is then
            // auto-hidden through PathLayout.ReduceMethod on the Dispatcher.
            if (e.Window == AlertToolWindow)
            {
                bool cancel = AlertToolWindow.Close();
                if (MainWindow.Instance.License.EffectiveMode != LicenseStatusMode.Free)
                {
                    PathLayout.ReduceMethod(Dispatcher, AlertToolWindow.AutoHide, DispatcherPriority.Normal);
                }
            }
        }
        
        /// <summary>
        /// The window is docked before it is auto-hidden, and then its content is replaced with
        /// ToolbarAttribute.keywordsList.
        /// </summary>
        protected void AddOptions(ToolWindow toolWindow)
        {
            EmbeddedDockSite.ActivatePrimaryDocument();
            toolWindow.Dock();
            toolWindow.AutoHide();
            ((ContentControl) toolWindow).Content = ToolbarAttribute.keywordsList;
        }
        
        private void EmbeddedDockSite_WindowsClosing(object sender, DockingWindowsEventArgs e)
        {
            using IEnumerator<DockingWindow> enumerator = e.Windows.GetEnumerator();
            // Only windows that PartitionDictionary.ReduceMethod maps to non-null, and that either
            // hold the alerts panel or are the alert tool window, are handled. Setting e.Cancel
            // stops the close of the whole batch.
            while (enumerator.MoveNext())
            {
                DockingWindow current = enumerator.Current;
                if (PartitionDictionary.ReduceMethod(current) != null)
                {
                    object content = ((ContentControl) current).Content;
                    if (content != AlertsPanel)
                    {
                        if (current != AlertToolWindow)
                        {
                            continue;
                        }
                    }
                    AddOptions(DomainQueue.ReduceMethod(current));
                    // The panel reference is dropped, so the next popup opening builds a fresh
                    // one.
                    AlertsPanel = null;
                    if (MainWindow.Instance.License.EffectiveMode != LicenseStatusMode.Free)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }
        
        private void EmbeddedDockSite_WindowAutoHidePopupOpened(object sender, DockingWindowEventArgs e)
        {
            if (e.Window == AlertToolWindow)
            {
                if (AlertsPanel != null)
                {
                    // A panel still on its default page is discarded, so the block below rebuilds
                    // it.
                    if (AlertsPanel.IsOnDefaultPage())
                    {
                        AlertsPanel = null;
                    }
                }
                if (AlertsPanel == null)
                {
                    // AlertsPanel is assigned before SearchSelection runs, because SearchSelection
                    // does nothing while the panel is null.
                    AlertsPanel = new IxdaRex.WPF.AlertsPanel(ServerConnection.ScreenService, AlertsConnectionSet);
                    SearchSelection();
                    AlertsPanel.ShowPage(ImageStream.ReduceMethod(3097));
                }
                ((ContentControl) AlertToolWindow).Content = AlertsPanel;
                ((Control) e.Window).Background = AlertsPanel.Background;
            }
        }
        
        /// <summary>
        /// Keeps HopRow items whose LineSet.ReduceMethod is null and whose TraceGraphRow exists
        /// with a non-empty host. IncreaseActivity applies the same filter to the selected items
        /// only. Both queries are lazy and run when enumerated.
        /// </summary>
        protected virtual IEnumerable<ProjectSet> ClearTemplate()
        {
            return from row in TraceGrid.ccj.Items.OfType<HopRow>()
                where LineSet.ReduceMethod(row) == null && row.TraceGraphRow != null && !row.TraceGraphRow.Host.IsEmpty()
                select row.TraceGraphRow;
        }
        
        protected virtual IEnumerable<ProjectSet> IncreaseActivity()
        {
            return from row in TraceGrid.ccj.SelectedItems.OfType<HopRow>()
                where LineSet.ReduceMethod(row) == null && row.TraceGraphRow != null && !row.TraceGraphRow.Host.IsEmpty()
                select row.TraceGraphRow;
        }
        
        protected void SearchSelection()
        {
            AlertsPanel?.SetTargets(ClearTemplate(), IncreaseActivity());
        }
        
        public Seldevel.ViewModel.WindowDetails OrderIcon()
        {
            // A null result from ClearOutline is returned unchanged. Otherwise the column display
            // states and the time graph period are added to it.
            var windowDetails = ClearOutline();
            if (windowDetails == null)
            {
                return windowDetails;
            }
            windowDetails.ColumnDisplayStates = TraceGrid.DisconnectLine();
            windowDetails.TimeGraphViewPeriod = GraphTemporals.TimeGraphPeriod;
            return windowDetails;
        }
        
        private void SelectSentinelForSelection()
        {
            // No selection leaves the combo box alone, a single row selects that row's sentinel if
            // it is found, and several rows reset the selection to index 0.
            List<ProjectSet> list = IncreaseActivity().ToList();
            if (list.Count == 0)
            {
                return;
            }
            if (list.Count == 1)
            {
                string sentinelId = ConditionStream.keywordsList;
                try
                {
                    ProjectSet settings = list[0];
                    // A null row or a row with no collector falls back to
                    // ConditionStream.keywordsList.
                    sentinelId = settings?.Collector != null ? settings.Collector.SentinelID : ConditionStream.keywordsList;
                }
                catch (OperationCanceledException)
                {
                }
                if (sentinelId != null)
                {
                    // Cast throws InvalidCastException if any combo item is not a
                    // ComboBoxSentinelItem.
                    List<ComboBoxSentinelItem> items = ControlPanelControl.bmh.Items.Cast<ComboBoxSentinelItem>().ToList();
                    ComboBoxSentinelItem match = items != null
                        ? items.FirstOrDefault(delegate(ComboBoxSentinelItem item)
                        {
                            string uniqueId = item?.SentinelInfo?.UniqueID;
                            // The item's UniqueID is compared with the row's sentinel id through
                            // AspectTable.ReduceMethod. A null item or null info passes a null id.
                            return AspectTable.ReduceMethod(uniqueId, sentinelId);
                        })
                        : FormType.keywordsList;
                    if (match != null)
                    {
                        // When no item matches, the current selection is left as it is.
                        var index = items.IndexOf(match);
                        ControlPanelControl.bmh.SelectedIndex = index;
                    }
                }
                else
                {
                    ControlPanelControl.bmh.SelectedIndex = 0;
                }
            }
            else if (list.Count > 1)
            {
                ControlPanelControl.bmh.SelectedIndex = 0;
            }
        }
        
        private void OnSettingsChanged(Seldevel.Model.ISettingsChangedEventArgs args)
        {
            RefreshTraceGrid();
        }
        
        private void ColumnStateTimer_Tick(object sender, EventArgs ea)
        {
            // The timer runs once. It is stopped and its field cleared, so the next
            // ScheduleColumnStateSave creates a new timer.
            columnStateTimer.Stop();
            columnStateTimer = BitmapConverter.keywordsList;
            // When NodeStream.ReduceMethod(this) is non-null, the grid's column state is saved as
            // JSON into the summary default; otherwise it goes into the target default.
            if (NodeStream.ReduceMethod(this) != null)
            {
                MethodQueue.EphemeralSettings.DefaultSummaryColumnState = JsonConvert.SerializeObject(TraceGrid.DisconnectLine());
            }
            else
            {
                MethodQueue.EphemeralSettings.DefaultTargetColumnState = JsonConvert.SerializeObject(TraceGrid.DisconnectLine());
            }
        }

        private sealed class PageList
        {
            public bool secondOption;
            public bool firstOption;
            public TreeNodeFactory owner;
        }

        private sealed partial class MenuHelper
        {
            public TreeNodeFactory templateWindow;
            public PageList options;
        }
    }
}
