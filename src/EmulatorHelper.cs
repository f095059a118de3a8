using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IxdaRex;
using Seldevel;
using Seldevel.Settings;
using Seldevel.Utility;

namespace IxdaRex
{
    using IxdaRex.WPF;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Markup;
    using System.Windows.Threading;
    using Seldevel.Controller;
    using Seldevel.Model;
    using Seldevel.ViewModel;

    public class EmulatorHelper : UserControl, WindowProvider, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        StubInfo keywordsList;
        ContextMenu columnMenu = new ContextMenu();
        public ActivityStack cbz;
        BitmapCollection graphs;
        private List<ProcessQueue> gridColumns = new List<ProcessQueue>();
        private DirectoryOptions finalRow;
        private SymbolStream hopsHeaderGraph;
        private ObservableCollection<IxdaRex.WPF.HopRow> hopRows;
        internal System.Windows.Controls.ListView ccj;
        internal System.Windows.Controls.GridView cck;
        private bool versionLength;
        public ComponentSite cbk;

        bool forSummary;
        public bool ForSummary
        {
            get { return this.forSummary; }
            set { this.forSummary = value; }
        }

        public event Action<ICollector, IHost> ReResolveDnsRequest;

        public event ClientLoader RenameRequest;

        public event EventHandler<MouseButtonEventArgs> IPColumnClicked;
        public event Action<IxdaRex.WPF.HopRow> HopRowAdded;

        public int HopRowCount
        {
            get { return (this.hopRows != null) ? this.hopRows.Count : 0; }
        }

        public List<ProcessQueue> GridColumns
        {
            get { return this.gridColumns; }
            private set { this.gridColumns = value; }
        }

        public Rect cbx = new Rect(0, 0, 0, QueueSettings.bsa);
        public Rect cby = new Rect(0, 0, 0, QueueSettings.bsa);
        public float cca;

        public Task UserControlLoaded
        {
            get { return this.loadedCompletion.Task; }
        }

        private readonly TaskCompletionSource<object> loadedCompletion = new TaskCompletionSource<object>();

        public GridViewColumn ccb;

        public EmulatorHelper()
        {
            InitializeComponent();
        }

        
        private void _columnMenu_Opened(object sender, RoutedEventArgs e)
        {
            PropertyInfo targetProperty = sender.GetType().GetProperty(ImageStream.ReduceMethod(107643));
            var header = (targetProperty != null ? targetProperty.GetValue(sender) : null) as GridViewColumnHeader;
            ProcessQueue processQueue = GridColumns.FirstOrDefault(c => c.Header == header);

            // rebuild menu because column names might have changed
            while (this.columnMenu.Items.Count > 2)
            {
                this.columnMenu.Items.RemoveAt(2);
            }

            foreach (ProcessQueue item in this.GridColumns)
            {
                MenuItem mi = new MenuItem();
                mi.Header = item.bzi.MenuCaption;
                mi.IsCheckable = true;
                if (item.Visible)
                {
                    mi.IsChecked = true;
                    if (item == processQueue)
                    {
                        mi.FontWeight = FontWeights.UltraBold;
                    }
                    mi.Click += (s, e3) =>
                    {
                        mi.IsChecked = false;

                        // allow removal of all columns
                        item.Visible = false;
                    };
                }
                else
                {
                    mi.IsChecked = false;
                    mi.Click += (s, e2) =>
                    {
                        mi.IsChecked = true;

                        // re-add at a reasonable position
                        if (!item.Visible)
                        {
                            int index = 0;
                            foreach (ProcessQueue c in this.GridColumns)
                            {
                                if (c == item)
                                    break;

                                int i = this.cck.Columns.IndexOf(c);
                                if (i >= 0)
                                    index = i + 1;
                            }
                            item.UncheckGroup(index);
                        }
                    };
                }

                this.columnMenu.Items.Add(mi);
            }
        }
        private bool pathHandle;
        private void ResetColumnsItem_Click(object sender, RoutedEventArgs e)
        {
            this.pathHandle = true;

            this.cck.Columns.Clear();
            foreach (MethodStack method in Enumerable.Reverse(this.defaultColumns))
            {
                MethodStack current = method;

                var gridViewColumn = this.GridColumns.FirstOrDefault(c => c.bzi.Name == current.Name);
                gridViewColumn.Width = current.UpdateMemory;
                gridViewColumn.Visible = current.Visible;
            }

            this.pathHandle = false;
            this.CleanFile();
        }

        public IxdaRex.WPF.HopRow LoadPackage()
        {
            return (ccj.SelectedItem is DirectoryOptions) ? null : ccj.SelectedItem as HopRow;
        }

        private OptionsConverter rowMenu;

        public System.Windows.Controls.GridViewColumnCollection ClearOutline()
        {
            var gv = ccj.View as GridView;
            return (gv != null) ? gv.Columns : null;
        }

        public HopRow ClearTemplate(int hostID, string collectorID)
        {
            return this.hopRows.FirstOrDefault(hr => hr.Collector?.CollectorID == collectorID && hr.Host != null && hr.Host.HostID == hostID);
        }

        public HopRow ClearTemplate(IHost host)
        {
            return this.hopRows.FirstOrDefault(hr => hr.Host == host);
        }

        private Seldevel.Settings.DisplaySettings displayOptions;
        private Seldevel.Settings.GeneralSettings generalOptions;

        public void IncreaseActivity(
            Seldevel.Settings.DisplaySettings displayOptions,
            Seldevel.Settings.GeneralSettings generalOptions,
            ObservableCollection<IxdaRex.WPF.HopRow> hops,
            BitmapCollection graphs,
            ActivityStack oldColumns,
            ActivityStack columns,
            ContextMenu columnHeaderMenu,
            bool forSummary,
            StubInfo splitterManager = null)
        {
            this.defaultColumns = columns;
            this.displayOptions = displayOptions;
            this.displayOptions.Changed += this.HidePage;
            this.generalOptions = generalOptions;
            this.generalOptions.Changed += this.TestDirectory;
            this.hopRows = hops;
            this.ForSummary = forSummary;

            if (this.ForSummary)
            {
                this.keywordsList = splitterManager;

                // add default summary columns
                if (this.keywordsList != null)
                {
                    this.keywordsList.ReduceMethod(this.hopRows);
                }

                this.ccj.SelectionMode = System.Windows.Controls.SelectionMode.Extended;
            }
            else
            {
                this.ccj.SelectionMode = System.Windows.Controls.SelectionMode.Single;
            }

            this.hopRows.CollectionChanged += HopRows_CollectionChanged;

            this.cbz = oldColumns;
            this.graphs = graphs;
            this.rowMenu = new OptionsConverter(columnHeaderMenu, this.LoadPackage);
            this.rowMenu.ReduceMethod += this.EnablePlugin;
            this.rowMenu.UncheckGroup += this.SaveStore;

            this.ccj.ItemContainerStyle.Setters.Add(new Setter(FrameworkElement.ContextMenuProperty, columnHeaderMenu));
            this.ccj.ItemContainerStyle.Setters.Add(new System.Windows.EventSetter(FrameworkElement.ContextMenuOpeningEvent, new ContextMenuEventHandler(this.rowMenu.ClearTemplate)));

            var gv = this.ccj.View as GridView;
            if (gv == null || gv.Columns == null)
            {
                return;
            }

            this.ccj.ItemsSource = this.hopRows;

            this.ClearOutline().CollectionChanged += this.OnColumnCollectionChanged;

            this.finalRow = new DirectoryOptions(null, this.displayOptions, this);
            this.hopRows.Add(this.finalRow);

            this.SplitClient();
        }

        public void UnregisterView()
        {
            if (this.finalRow != null)
            {
                this.finalRow.TargetCountLabel = string.Empty;
                this.finalRow.FocusLabel = string.Empty;
                this.finalRow.FinalDestinationReached = false;
                this.finalRow.ReduceMethod(null);

                this.CheckControlFit(focusLabel);
                this.CheckControlFit(targetCountLabel);
                this.SplitClient();
            }
        }

        private void HidePage(DisplaySettings obj)
        {
            foreach (HopRow hr in this.hopRows)
            {
                hr.SetHopColor();
            }

            if (this.hopsHeaderGraph != null)
            {
                this.AttachCondition();
                this.hopsHeaderGraph.InvalidateVisual();
            }
        }

        private void TestDirectory(GeneralSettings obj)
        {
            if (this.hopsHeaderGraph != null)
            {
                this.hopsHeaderGraph.InvalidateVisual();
            }
        }

        private void OnColumnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.SplitClient();
        }

        protected void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            IxdaRex.WPF.HopRow hr = this.LoadPackage();
            if (hr != null && this.cbk != null && !hr.Host.IsEmpty())
            {
                this.cbk(hr);
            }
        }

        private void OnMouseButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.LoadBitmap();
            HopRow hr = this.LoadPackage();
            if (hr == null)
                return;

            string collectorId = hr.Collector.CollectorID;
            int hostId = hr.Host.HostID;

            if (!string.IsNullOrEmpty(collectorId))
            {
                this.graphs.SplitClient(hr.Collector.CollectorID, hr.Host.HostID);
            }
        }

        private void LoadBitmap()
        {
            List<HopRow> selected = this.ccj.SelectedItems.Cast<HopRow>().Where((hr) => hr != this.finalRow).ToList();
            foreach (ReferenceProvider collector in this.graphs)
            {
                if (!selected.Any((hr) => hr.Host == collector.GraphVM.Host))
                    collector.GraphVM.IsHighlighted = false;
            }

            foreach (HopRow hr in selected)
            {
                ReferenceProvider collector = this.graphs.LoadPackage(hr.Host);
                if (collector != null)
                    collector.GraphVM.IsHighlighted = true;
            }
        }

        public async void SplitClient()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(this.SplitClient), DispatcherPriority.Normal);
                return;
            }

            try
            {
                ProcessQueue criticalHost = this.GridColumns.FirstOrDefault(c => c.Name == ImageStream.ReduceMethod(56975));
                bool isMagneto = await IxdaRex.WPF.MainWindow.Instance.PingServer.IsMagnetoEnabledAsync();
                if (criticalHost != null)
                    criticalHost.Visible = isMagneto;
            }
            catch (Exception ex)
            {
                IxdaRex.WPF.MainWindow.ExceptionHandler.TestDirectory(ex);
            }
        }

        public void ReducePlugin(float routeMaxLatency)
        {
            if (this.cca == routeMaxLatency)
            {
                return;
            }

            this.cca = routeMaxLatency;
            this.AttachCondition();
            this.hopsHeaderGraph?.UncheckGroup(routeMaxLatency);
        }

        private ScrollViewer scrollViewer;
        private bool loadedOnce = false;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.loadedOnce)
            {
                return;
            }

            this.loadedOnce = true;

            if (this.scrollViewer == null)
            {
                this.scrollViewer = this.ccj.GetChildOfType<ScrollViewer>();
            }

            this.cck.ColumnHeaderContextMenu = this.columnMenu;

            var item = new MenuItem();
            item.Header = ImageStream.ReduceMethod(107674);
            item.Click += this.ResetColumnsItem_Click;
            int i1 = this.columnMenu.Items.Add(item);
            int i2 = this.columnMenu.Items.Add(new Separator());
            this.columnMenu.Opened += this._columnMenu_Opened;

            if (this.GridColumns.Count == 0)
            {
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    ParserContext pc = new ParserContext();
                    pc.XmlnsDictionary.Add("", ImageStream.ReduceMethod(107723));
                    pc.XmlnsDictionary.Add(ImageStream.ReduceMethod(107838), ImageStream.ReduceMethod(107841));
                    pc.XmlnsDictionary.Add(ImageStream.ReduceMethod(69612), ImageStream.ReduceMethod(107930));

                    int gridViewColumnIndex = 0;
                    foreach (MethodStack method in this.cbz)
                    {
                        ProcessQueue gvc = new ProcessQueue(this.cck.Columns, method);
                        gvc.Visible = method.Visible;

                        GridViewColumnHeader header = gvc.Header as GridViewColumnHeader;
                        header.SizeChanged += (s, e2) =>
                        {
                            if (e2.WidthChanged)
                                this.AddOptions(gvc);
                        };

                        if (ActivityFactory.ReduceMethod(method) != null)
                        {
                            this.ccb = gvc;
                            gvc.CellTemplate = this.FindResource(ImageStream.ReduceMethod(107989)) as DataTemplate;
                            header.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                            Grid g = new Grid();
                            header.Content = g;
                            TextBlock tb = new TextBlock();
                            tb.Text = ImageStream.ReduceMethod(108022);
                            tb.HorizontalAlignment = HorizontalAlignment.Center;
                            int i = g.Children.Add(tb);
                            header.Margin = new Thickness(0, 0, 0, -2);
                            header.Padding = new Thickness(0, 0, 0, 0);
                            this.hopsHeaderGraph = new SymbolStream(g, this, this.ccb);
                            header.HorizontalAlignment = HorizontalAlignment.Stretch;
                        }
                        else if (ProjectTable.ReduceMethod(method) != null)
                        {
                            if (!this.ForSummary)
                            {
                                gvc.CellTemplate = this.FindResource(ImageStream.ReduceMethod(108037)) as DataTemplate;
                            }
                            else
                            {
                                gvc.CellTemplate = this.FindResource(ImageStream.ReduceMethod(108084)) as DataTemplate;
                            }
                        }
                        else if (MenuItemContext.ReduceMethod(method) != null)
                        {
                            gvc.CellTemplate = this.FindResource(ImageStream.ReduceMethod(108133)) as DataTemplate;
                        }
                        else if (ViewResolver.ReduceMethod(method) != null)
                        {
                            if (!this.ForSummary)
                            {
                                gvc.CellTemplate = this.FindResource(ImageStream.ReduceMethod(108154)) as DataTemplate;
                            }
                            else
                            {
                                gvc.CellTemplate = this.FindResource(ImageStream.ReduceMethod(108199)) as DataTemplate;
                            }
                        }
                        else
                        {
                            string align = ImageStream.ReduceMethod(108246);
                            if (method.Align == TextAlignment.Center) {
                                align = ImageStream.ReduceMethod(108255);
                            } else if (method.Align == TextAlignment.Right) {
                                align = ImageStream.ReduceMethod(108266);
                            }
                            gvc.CellTemplate = System.Windows.Markup.XamlReader.Parse((string.Format(ImageStream.ReduceMethod(108279),align,gridViewColumnIndex)), pc) as DataTemplate;
                            method.TextMeasurer = this;
                        }
                        this.GridColumns.Add(gvc);
                        gridViewColumnIndex++;
                    }

                    foreach (ProcessQueue col in this.GridColumns)
                    {
                        col.ReduceMethod += this.QuoteLine;
                    }
                }
            }
            this.CleanFile();

            this.ccj.SizeChanged += this.List_SizeChanged;

            this.loadedCompletion.TrySetResult(null);
        }

        public float ReduceMethod(MethodStack method, string text)
        {
            FormattedText ft = new FormattedText(
                text,
                CultureInfo.CurrentUICulture,
                System.Windows.FlowDirection.LeftToRight,
                new Typeface(
                    this.ccj.FontFamily,
                    this.ccj.FontStyle,
                    this.ccj.FontWeight,
                    this.ccj.FontStretch),
                this.ccj.FontSize,
                Brushes.Black);
            return (float)(ft.Width + (CELL_PADDING_ALLOWANCE_PER_SIDE * 2));
        }

        public void IPColumnMouseDown(object sender, MouseButtonEventArgs e)
        {
            EventHandler<MouseButtonEventArgs> h = this.IPColumnClicked;
            if (h != null)
            {
                h(sender, e);
            }
        }

        public string IncreaseAddin(GridViewColumn colView)
        {
            ProcessQueue processQueue = this.GridColumns.FirstOrDefault(c => c == colView);
            return (processQueue != null) ? processQueue.bzh : string.Empty;
        }

        public ActionFactory DisconnectLine()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                return this.Dispatcher.Invoke(new Func<ActionFactory>(this.DisconnectLine));
            }
            else
            {
                return new ActionFactory(
                    this.GridColumns.Select(BatchBuildPane).Select(p =>
                        new ColumnDisplayState
                        {
                            Index = p.index,
                            Width = p.col.Width,
                            ColDefName = p.col.bzi.Name,
                        }).ToList());
            }
        }

        public void GenerateFile(ActionFactory cds)
        {
            if (cds == null)
            {
                return;
            }

            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() => this.GenerateFile(cds));
                return;
            }

            this.pathHandle = true;

            foreach (ColumnDisplayState cd in cds.OrderBy(p => p.Index))
            {
                ProcessQueue processQueue = this.GridColumns.FirstOrDefault(c => c.bzi.Name == cd.ColDefName);
                if (processQueue != null)
                {
                    if (cd.Index >= 0 && !this.cck.Columns.Contains(processQueue))
                        this.cck.Columns.Add(processQueue);
                    else if (cd.Index < 0 && this.cck.Columns.Contains(processQueue))
                        this.cck.Columns.Remove(processQueue);

                    if (cd.Index >= 0 && cd.Index < this.cck.Columns.Count)
                        this.cck.Columns.Move(this.cck.Columns.IndexOf(processQueue), cd.Index);

                    processQueue.Width = cd.Width;
                }
            }

            this.pathHandle = false;
            this.CleanFile();
        }

        /// <summary>
        /// called when the actual width of the listview changes or the width of a measurable (text) column changes
        /// </summary>        
        /// <param name="col"> measurable (text) column</param>
        private void CleanFile(GridViewColumn col = null)
        {
            if (this.scrollViewer == null)
            {
                return;
            }

            if (this.pathHandle)
            {
                return;
            }

            this.pathHandle = true;

            // -2 bicause in shorter case the vertical scroll maybe visible and full listview width is too much...
            double freeSpace = this.scrollViewer.ViewportWidth - 2;

            // check minimal width if col is in visible cols
            ProcessQueue processQueue = this.GridColumns.FirstOrDefault(c => c == col);
            if (processQueue != null)
            {
                if (col.ActualWidth < processQueue.bzg)
                {
                    col.Width = processQueue.bzg;
                }
            }

            // get free space
            freeSpace = this.cck.Columns.Aggregate(freeSpace, (free, c) => free - c.ActualWidth);

            int ignoreIndex = (col == null) ? 0 : this.cck.Columns.IndexOf(col);
            var resizable = new List<GridViewColumn>();
            for (int i = this.cck.Columns.Count - 1; i > ignoreIndex; i--)
            {
                var temp = this.cck.Columns[i] as ProcessQueue;
                if (temp != null && temp.bzi.SizeAbility > 0)
                    resizable.Add(temp);
            }

            if (resizable.Count > 0)
            {
                double extra = freeSpace / resizable.Count;
                foreach (var c in resizable)
                {
                    // set new width but never smaller than 25
                    c.Width = Math.Max(25, c.ActualWidth + extra);
                }
            }

            this.pathHandle = false;

            // put back width to options if necessary
            // put back visibility to options if necessary
            foreach (ProcessQueue pq in this.GridColumns)
            {
                if (pq.Visible != pq.bzi.Visible)
                    pq.bzi.Visible = pq.Visible;
                if (pq.Width != pq.bzi.UpdateMemory)
                    pq.bzi.UpdateMemory = (float)pq.Width;

                // update vms on changes
                if (SolutionInvoker.ReduceMethod(pq.bzi) != null && DialogAttribute.ReduceMethod(pq.bzi).auz)
                {
                    foreach (IxdaRex.WPF.HopRow hr in this.hopRows)
                    {
                        hr.FireChangeNotifications();
                    }
                }
            }
        }

        public event Action<GridViewColumn> ColumnsSizeChanged;

        private void AddOptions(GridViewColumn col)
        {
            if (this.hopsHeaderGraph == null)
            {
                return;
            }

            this.CleanFile(col);
            this.AttachCondition();
            this.hopsHeaderGraph.UncheckGroup(this.cca);
            this.SearchSelection();

            Action<GridViewColumn> h = this.ColumnsSizeChanged;
            if (h != null)
            {
                h(col);
            }
        }

        private void SearchSelection()
        {
            foreach (IxdaRex.WPF.HopRow hr in this.hopRows)
            {
                if (this.ccb != null)
                {

                    if (hr.HopGraph != null)
                    {
                      hr.HopGraph.Width = this.ccb.ActualWidth;
                    }
                }
            }
        }

        private void list_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.OrderIcon();
            this.LoadBitmap();
        }                                            

        void OrderIcon()
        {
            if (this.ForSummary)
            {
                if (IxdaRex.WPF.MainWindow.Instance.bsr.Count == 2)
                {
                    return;
                }

                if (this.ccj.SelectedItems.Count < 2 && this.ccj.SelectedItems.Count != 0)
                {
                    var hropRow = ccj.SelectedItem as IxdaRex.WPF.HopRow;
                    string selectedItemId = hropRow == null ? null : hropRow.Collector?.SentinelID;

                    var id = IxdaRex.WPF.MainWindow.Instance.bsr.FirstOrDefault(i => i.SentinelInfo?.UniqueID == selectedItemId);
                    if (id != null)
                    {
                        int? idx = IxdaRex.WPF.MainWindow.Instance.UpdateMemory()?.byq.bmh.Items.IndexOf(id);
                        if (idx != null)
                        {
                            IxdaRex.WPF.MainWindow.Instance.UpdateMemory().byq.bmh.SelectedItem = IxdaRex.WPF.MainWindow.Instance.UpdateMemory().byq.bmh.Items[(int)idx];
                        }
                    }
                }
            }
        }

        public System.Windows.Rect userData = new Rect(0, 0, 0, QueueSettings.bsa);

        private void HeaderClick(object sender, RoutedEventArgs e)
        {
            if (this.keywordsList != null)
            {
                this.keywordsList.ClearTemplate(sender, e);
            }
        }

        public void BatchBuildDirectory()
        {
            this.ccj.SelectedIndex = -1;
        }

        public IxdaRex.WPF.HopRow ExtractAssembly(PluginSettings checkedHop, bool selectNewHop, bool graphData)
        {
            if (!checkedHop.Host.IsEmpty())
            {
                IxdaRex.WPF.HopRow hropRow1 = this.hopRows.FirstOrDefault(hr => hr != this.finalRow && hr.TraceGraphRow != null && hr.TraceGraphRow.Host.HostID == checkedHop.Host.HostID
                    && hr.TraceGraphRow.Collector.CollectorID == checkedHop.Collector.CollectorID);
                if (hropRow1 != null)
                {
                    return hropRow1;
                }
            }

            IxdaRex.WPF.HopRow hopRow = new IxdaRex.WPF.HopRow(checkedHop, this.displayOptions, this);
            this.hopRows.Insert(this.hopRows.Count - 1, hopRow);

            if (selectNewHop)
            {
                this.DeleteDevice();
            }

            this.SearchSelection();

            if (graphData)
            {
                this.ReducePlugin(checkedHop.RouteMaxLatency);
            }

            this.HopRowAdded?.Invoke(hopRow);

            return hopRow;
        }

        public void DeleteDevice()
        {
            if (this.keywordsList != null)
            {
                this.keywordsList.UncheckGroup();
            }
        }

        private void AttachCondition()
        {
            if (this.ccb != null)
            {
                double width = this.ccb.ActualWidth;
                this.DetachCommand(ref this.userData, this.displayOptions.LatencyLevelCritical, 0f, this.cca, width);
                this.DetachCommand(ref this.cby, this.displayOptions.LatencyLevelWarn, 0f, this.cca, width);
            }

            if (this.cby.X > 0)
            {
                this.cbx.X = 0;
                this.cbx.Width = this.cby.X;
            }
        }

        private void DetachCommand(ref Rect rect, double value, float min, float max, double barGraphWidth)
        {
            double cc = (value - min);
            float nm = (max - min);
            double width = 0;
            if (cc <= nm)
            {
                width = (1d - (cc / nm)) * barGraphWidth;
                if (width < 0)
                    width = 0;
            }

            rect.Width = width;
            rect.X = barGraphWidth - rect.Width;
        }

        /// <summary>
        /// Searches for a row identified by the last sentinel (UniqueId) and the host id. and makes it the selected item.
        /// </summary>
        /// <param name="lastSentinel">The UniqueId of the sentinel the host belongs to.</param>
        /// <param name="hostId">the unique number of the host</param>
        public void JoinSymbol(string lastSentinel, int hostId)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => this.JoinSymbol(lastSentinel, hostId)));
                return;
            }

            this.ccj.SelectedItem = null;
            HopRow hr = this.hopRows.FirstOrDefault(hopRow => hopRow.Collector?.CollectorID == lastSentinel && hopRow.Host?.HostID == hostId);
            this.ccj.SelectedItem = hr;
        }

        private TextBlock targetCountLabel;
        private TextBlock focusLabel;

        private void finalRowTargetCountLabel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.targetCountLabel = (TextBlock)sender;
            this.CheckControlFit(this.targetCountLabel);
        }

        private void finalRowFocusLabel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.focusLabel = (TextBlock)sender;
            this.CheckControlFit(this.focusLabel);
        }

        public void TestActivity(PluginSettings newStats)
        {
            if (this.finalRow == null)
            {
                return;
            }

            this.finalRow.ReduceMethod(newStats);
            this.finalRow.FinalDestinationReached = true;
        }

        public void QuoteMenu(string destinationIpValue)
        {
            if (this.finalRow != null)
            {
                this.finalRow.FocusLabel = destinationIpValue;
                this.CheckControlFit(this.focusLabel);
            }
        }

        public void OrderWindow(string destinationIpValue)
        {
            if (this.finalRow != null)
            {
                this.finalRow.TargetCountLabel = destinationIpValue;
                this.CheckControlFit(this.targetCountLabel);
            }
        }

        private Typeface labelTypeface;

        private void CheckControlFit(TextBlock tblock)
        {
            if (tblock == null)
            {
                return;
            }

            var typeface = this.labelTypeface ?? (this.labelTypeface = new Typeface(tblock.FontFamily, tblock.FontStyle, tblock.FontWeight, tblock.FontStretch));
            var ft = new FormattedText(tblock.Text, CultureInfo.CurrentUICulture, System.Windows.FlowDirection.RightToLeft, typeface, tblock.FontSize, Brushes.Black);

            tblock.Visibility = ft.Width > tblock.ActualWidth ? Visibility.Hidden : Visibility.Visible;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this.versionLength)
            {
                return;
            }
            this.versionLength = true;
            System.Uri resourceLocater = new System.Uri(ImageStream.ReduceMethod(108475), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((EmulatorHelper)(target)).Loaded += new System.Windows.RoutedEventHandler(this.UserControl_Loaded);
                    return;
                case 5:
                    this.ccj = ((System.Windows.Controls.ListView)(target));
                    this.ccj.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.list_SelectionChanged);
                    this.ccj.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new System.Windows.RoutedEventHandler(this.HeaderClick));
                    return;
                case 7:
                    this.cck = ((System.Windows.Controls.GridView)(target));
                    return;
            }
            this.versionLength = true;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 2:
                    ((System.Windows.Controls.TextBlock)(target)).SizeChanged += new System.Windows.SizeChangedEventHandler(this.finalRowTargetCountLabel_SizeChanged);
                    return;
                case 3:
                    ((System.Windows.Controls.TextBlock)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.IPColumnMouseDown);
                    return;
                case 4:
                    ((System.Windows.Controls.TextBlock)(target)).SizeChanged += new System.Windows.SizeChangedEventHandler(this.finalRowFocusLabel_SizeChanged);
                    return;
                case 6:
                    System.Windows.EventSetter val7 = new System.Windows.EventSetter();
                    val7.Event = Control.MouseDoubleClickEvent;
                    val7.Handler = new MouseButtonEventHandler(this.HandleDoubleClick);
                    ((System.Windows.Style)target).Setters.Add(val7);
                    val7 = new System.Windows.EventSetter();
                    val7.Event = UIElement.MouseLeftButtonUpEvent;
                    val7.Handler = new MouseButtonEventHandler(this.OnMouseButtonUp);
                    ((System.Windows.Style)target).Setters.Add(val7);
                    return;
            }
        }

        private void HopRows_CollectionChanged(object s, NotifyCollectionChangedEventArgs e)
        {
            if (this.finalRow != null)
            {
                this.finalRow.HasHopRows = (this.hopRows.Count > 1);
            }
        }

        private void EnablePlugin(ICollector arg1, IHost arg2)
        {
            Action<ICollector, IHost> h = this.ReResolveDnsRequest;
            if (h != null)
            {
                h(arg1, arg2);
            }
        }

        private void SaveStore(ICollector arg1, IHost arg2, string arg3)
        {
            ClientLoader h = this.RenameRequest;
            if (h != null)
            {
                h(arg1, arg2, arg3);
            }
        }

        private void QuoteLine(ProcessQueue gvc)
        {
            this.CleanFile();
        }

        private void List_SizeChanged(object s, SizeChangedEventArgs ev)
        {
            if (ev.WidthChanged)
            {
                this.Dispatcher.Invoke(new Action(this.Order), DispatcherPriority.DataBind);
            }
        }

        private void Order()
        {
            this.CleanFile();
        }

        ActivityStack defaultColumns;

        private SymbolInvoker<ProcessQueue, int> BatchBuildPane(ProcessQueue p)
        {
            return new SymbolInvoker<ProcessQueue, int>(p, this.cck.Columns.IndexOf(p));
        }

        private const int CELL_PADDING_ALLOWANCE_PER_SIDE = 2;
    }
}
