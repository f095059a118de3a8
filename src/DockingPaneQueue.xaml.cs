/*
 * A WPF user control that lists hop rows in a GridView whose columns are built at load time from
 * column definitions, one of which carries a latency graph in its header. OpenSelection supplies
 * the settings, the shared row collection, the graphs and the column definitions, and appends a
 * trailing final row that later rows are inserted in front of. The first Loaded event builds the
 * columns and completes the UserControlLoaded task. ResizeColumns then shares spare viewport width
 * among resizable columns and writes width and visibility back to the definitions. Selection
 * drives graph highlighting and, in summary mode, selects the matching sentinel in the main
 * window.
 */
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Settings;
using Seldevel.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace IxdaRex
{
    public partial class DockingPaneQueue : UserControl, AssistantQueue  
    {
        /// <summary>
        /// Set only in summary mode by OpenSelection; Header_Click and CheckAspect do nothing while
        /// it is null.
        /// </summary>
        StubInfo assemblyTree;
        /// <summary>
        /// Header context menu; its first two items are the reset item and separator added on load,
        /// and _columnMenu_Opened rebuilds only what follows them.
        /// </summary>
        ContextMenu _columnMenu = new ContextMenu();
        /// <summary>
        /// Trailing row appended by OpenSelection; FindPackage inserts new rows just before it so
        /// it stays last in hopRows.
        /// </summary>
        DirectoryOptions finalRow;
        /// <summary>
        /// Created only for the EmulatorAttribute column; OnColumnWidthChanged does nothing while
        /// it is null.
        /// </summary>
        PartitionDesigner graphHeader;
        BitmapCollection graphs;
        public ActionSet cbk;
        bool forSummary;
        /// <summary>
        /// Found on first load; ResizeColumns returns early until it is set.
        /// </summary>
        ScrollViewer scrollViewer;
        
        /// <summary>
        /// Collection supplied by OpenSelection and bound as the list's ItemsSource; null until
        /// then, which HopRowCount allows for.
        /// </summary>
        ObservableCollection<IxdaRex.WPF.HopRow> hopRows;
        /// <summary>
        /// Holds every column built on load, hidden ones included, while hopGridView.Columns may
        /// hold only some of them.
        /// </summary>
        List<SelectionStack> gridColumns = new List<SelectionStack>();
               
        /// <summary>
        /// Re-entry guard: ResizeColumns returns at once while it is set, so bulk layout changes
        /// that fire width changes do not each start a resize.
        /// </summary>
        bool isResizingColumns;
        SymbolContext rowMenu;
        DisplaySettings displaySettings;
        GeneralSettings generalSettings;
        /// <summary>
        /// Filled by UpdateLatencyRects with the span from 0 to the start of the warning rectangle
        /// cby.
        /// </summary>
        public System.Windows.Rect cbx = new System.Windows.Rect( 0, 0, 0, PartitionResolver.bsa );
        /// <summary>
        /// Warning-level rectangle computed by CalculateLatencyRect from
        /// displaySettings.LatencyLevelWarn.
        /// </summary>
        public System.Windows.Rect cby = new System.Windows.Rect ( 0, 0, 0, PartitionResolver.bsa );
        public ActivityStack cbz;
        /// <summary>
        /// Latency value used as the graph's full-scale maximum; AddNode changes it and
        /// CalculateLatencyRect divides by it.
        /// </summary>
        public float cca;
        /// <summary>
        /// The column created for the EmulatorAttribute definition; its ActualWidth sizes the
        /// latency rectangles and each row's graph.
        /// </summary>
        public GridViewColumn ccb;        
        /// <summary>
        /// Definitions whose widths and visibility ResetColumnsItem_Click restores.
        /// </summary>
        ActivityStack defaultColumns;         
        /// <summary>
        /// Critical-level rectangle computed by CalculateLatencyRect from
        /// displaySettings.LatencyLevelCritical.
        /// </summary>
        public System.Windows.Rect userDataInitialized = new System.Windows.Rect( 0, 0, 0, PartitionResolver.bsa );
        /// <summary>
        /// Loaded can fire again when the control is re-added to the visual tree; this keeps the
        /// column building to the first time.
        /// </summary>
        bool loaded;
        private const int CELL_PADDING_ALLOWANCE_PER_SIDE = 2;
        TextBlock finalRowFocusLabel;
        TextBlock finalRowTargetCountLabel;
        /// <summary>
        /// Cached from the first label measured and then reused for both final-row labels.
        /// </summary>
        Typeface labelTypeface;
        /// <summary>
        /// Completed once at the end of the first Loaded handler; TrySetResult keeps a second
        /// completion from throwing.
        /// </summary>
        private readonly System.Threading.Tasks.TaskCompletionSource<object> userControlLoadedSource = new System.Threading.Tasks.TaskCompletionSource<object>();

        public DockingPaneQueue()
        {
           InitializeComponent();          
        }        

        /// <summary>
        /// Chooses extended selection, the summary cell templates and sentinel syncing in the main
        /// window.
        /// </summary>
        public bool ForSummary
        {
            get { return forSummary; }
            set { forSummary = value;}
        }

        public event Action<ICollector, IHost> ReResolveDnsRequest;

        public event MemorySite RenameRequest;

        public event EventHandler<MouseButtonEventArgs> IPColumnClicked;

        public event Action<IxdaRex.WPF.HopRow> HopRowAdded;


        /// <summary>
        /// The count includes the final row once OpenSelection has added it.
        /// </summary>
        public int HopRowCount
        {

            get
            {
                if (hopRows == null)
                {
                    return 0;
                }
               return hopRows.Count;
            }
        }
        public List<SelectionStack> GridColumns
        {
            get { return gridColumns; }
            private set
            {
                gridColumns = value;
            }
        }
        /// <summary>
        /// Lets callers wait until the columns have been built by the first Loaded event.
        /// </summary>
        public Task UserControlLoaded
        {
            get { return userControlLoadedSource.Task; }
        }
        /// <summary>
        /// Rebuilds the column toggles each time the header menu opens. The clicked header is read
        /// by reflection from the sender and matched to a column so its item can be shown bold. A
        /// hidden column is shown again one slot past the last earlier column, in GridColumns
        /// order, that is displayed: with GridColumns A,B,C,D and only A and C displayed, showing D
        /// gives position 1 after A, B is skipped, 2 after C, so D lands after C.
        /// </summary>
        void _columnMenu_Opened(object sender, RoutedEventArgs e)
        {

            var header = sender.GetType().GetProperty(StoreTree.ClearTextFile(107643))?.GetValue(sender) as GridViewColumnHeader;
            var headerColumn = GridColumns.FirstOrDefault(column => column.Header == header);
            // Items 0 and 1 are the reset item and separator, so only the per-column items are
            // removed.
            while (_columnMenu.Items.Count > 2)
                _columnMenu.Items.RemoveAt(2);
            foreach (var column in GridColumns)
            {
                // Copied per iteration so each click handler acts on its own column.
                var gridColumn = column;
                var menuItem = new System.Windows.Controls.MenuItem();
                menuItem.Header = gridColumn.TableColumn.MenuCaption;
                menuItem.IsCheckable = true;
                if (gridColumn.Visible)
                {
                    menuItem.IsChecked = true;
                    if (gridColumn == headerColumn)
                    {
                        menuItem.FontWeight = FontWeights.UltraBold;
                    }
                    menuItem.Click += (itemSender, args) =>
                    {
                        menuItem.IsChecked = false;
                        gridColumn.Visible = false;
                    };
                }
                else
                {
                    menuItem.IsChecked = false;
                    menuItem.Click += (itemSender, args) =>
                    {
                        menuItem.IsChecked = true;
                        if ( !gridColumn.Visible )
                        {
                            // IndexOf returns -1 for columns not currently displayed, and those
                            // leave position unchanged.
                            int position = 0;
                            foreach (SelectionStack c in GridColumns)
                            {
                                if (c == gridColumn)
                                    break;
                                int idx = hopGridView.Columns.IndexOf(c);
                                if (idx >= 0)
                                    position = idx + 1;
                            }
                            gridColumn.MoveTo(position);
                        }
                    };
                }
                int itemIndex = _columnMenu.Items.Add(menuItem);
            }
        }

        /// <summary>
        /// Clears the displayed columns and walks the default definitions in reverse, restoring
        /// each matching column's width and visibility. The guard is held throughout so the width
        /// changes this causes do not each start a resize, and one ResizeColumns runs at the end.
        /// </summary>
        void ResetColumnsItem_Click(object sender, RoutedEventArgs e)
        {            
            isResizingColumns = true;
            hopGridView.Columns.Clear();
            foreach (var defaultColumn in Enumerable.Reverse(defaultColumns))
            {
                var column = GridColumns.FirstOrDefault(c => c.TableColumn.Name == defaultColumn.Name);
                column.Width = defaultColumn.UpdateMemory;
                column.Visible = defaultColumn.Visible;
            }
            isResizingColumns = false;
            ResizeColumns();
        }

        /// <summary>
        /// Returns the selected hop row, or null when nothing is selected or when the selection is
        /// the final row. OpenSelection also hands it to the row context menu as the way to find
        /// the current row.
        /// </summary>
        public IxdaRex.WPF.HopRow IncreaseTextFile()
        {

            if (hopList.SelectedItem is DirectoryOptions)
            {
                return null;
            }
            else
            {
                return hopList.SelectedItem as IxdaRex.WPF.HopRow;
            }
        }

        /// <summary>
        /// Null when the list's view is not a GridView.
        /// </summary>
        public GridViewColumnCollection ClearBookmark()
        {
            return (hopList.View as GridView)?.Columns;
        }

        /// <summary>
        /// Finds the first row whose collector and host IDs both match; rows lacking a collector or
        /// host never match because of the null-conditional access.
        /// </summary>
        public IxdaRex.WPF.HopRow BatchBuildPage(int currentWrapper, string handlerInitialized)
        {            
            return hopRows.FirstOrDefault(row =>
                         row.Collector?.CollectorID == handlerInitialized &&
                         row.Host?.HostID == currentWrapper);
        }

        /// <summary>
        /// Matches by host reference, not by ID.
        /// </summary>
        public IxdaRex.WPF.HopRow BatchBuildPage(IHost currentWrapper)
        {
            return hopRows.FirstOrDefault(row => row.Host == currentWrapper);
        }

        /// <summary>
        /// Wires the control to its data and must run before rows are added. It subscribes to both
        /// settings objects, stores the shared row collection, and in summary mode hands the rows
        /// to the tree and allows extended selection. The row context menu is attached through
        /// item-container style setters, with ContextMenuOpening routed to rowMenu. When the view
        /// is not a GridView it returns before binding ItemsSource and creating the final row.
        /// </summary>
        public void OpenSelection(DisplaySettings currentWrapper, GeneralSettings handlerInitialized, ObservableCollection<IxdaRex.WPF.HopRow> userDataInitialized, BitmapCollection node, ActivityStack namesInstance, ActivityStack activeName, ContextMenu outputLength, bool managerLength, StubInfo childValues = null)
        {
            defaultColumns = activeName;
            displaySettings = currentWrapper;
            displaySettings.Changed += OnDisplaySettingsChanged;
            generalSettings = handlerInitialized;
            generalSettings.Changed += OnGeneralSettingsChanged;
            hopRows = userDataInitialized;
            ForSummary = managerLength;
            if (ForSummary)
            {
                assemblyTree = childValues;
                assemblyTree?.ReduceMethod(hopRows);
                hopList.SelectionMode = SelectionMode.Extended;
            }
            else 
            {
                hopList.SelectionMode = SelectionMode.Single;
            }
            // Keeps finalRow.HasHopRows current as rows come and go.
            hopRows.CollectionChanged += HopRows_CollectionChanged;
            cbz = namesInstance;
            graphs = node;
            rowMenu = new SymbolContext(outputLength, IncreaseTextFile);
            rowMenu.ClearTextFile += OnReResolveDnsRequest;
            rowMenu.CopyPciture += OnRenameRequest;
            var prop = new Setter { Property = ContextMenuProperty, Value = outputLength };	
            hopList.ItemContainerStyle.Setters.Add(prop);            
            hopList.ItemContainerStyle.Setters.Add(new EventSetter { Event = ContextMenuOpeningEvent, Handler = new ContextMenuEventHandler(rowMenu.BatchBuildPage) });
            var columns = (hopList.View as GridView)?.Columns;
            if ( columns == null)
            {
                return;
            }            
            // The final row is added after binding, so it becomes the last item; FindPackage
            // relies on that position.
            hopList.ItemsSource = hopRows;
            finalRow = new DirectoryOptions(null, displaySettings, this);            
            hopRows.Add(finalRow);            
            RebuildMenuItem();
        }
        /// <summary>
        /// Clears the final row's labels, its reached flag and its route, re-measures both labels,
        /// and re-checks the conditional column.
        /// </summary>
        public void SavePlugin()
        {
            if (finalRow != null)
            {                
                finalRow.TargetCountLabel = string.Empty;
                finalRow.FocusLabel = string.Empty;
                finalRow.FinalDestinationReached = false;
                finalRow.ReduceMethod(null);
                UpdateLabelVisibility(finalRowFocusLabel);
                UpdateLabelVisibility(finalRowTargetCountLabel);
                RebuildMenuItem();
            }
        }
        /// <summary>
        /// Rows are recolored and, since the latency thresholds come from display settings, the
        /// latency rectangles are recomputed before the header redraws.
        /// </summary>
        void OnDisplaySettingsChanged(DisplaySettings settings)
        {
            foreach (IxdaRex.WPF.HopRow v in hopRows)
            {
                v.SetHopColor();
            }            
            if (graphHeader != null)
            {
                UpdateLatencyRects();               
                graphHeader.InvalidateVisual();
            }
        }
        void OnGeneralSettingsChanged(GeneralSettings settings)
        {
            graphHeader?.InvalidateVisual();
        }
        /// <summary>
        /// Calls the cbk callback with the selected row only when it is set and the row's host is
        /// not empty.
        /// </summary>
        protected void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {

            var row = IncreaseTextFile();
            if (row != null)
            {
                if (cbk != null)
                {                    
                    if (!row.Host.IsEmpty())
                    {
                        cbk(row);
                    }
                }
            }
        }

        /// <summary>
        /// Highlights are refreshed first; the graphs are then told about the selected row's
        /// collector and host only when the collector ID is not empty.
        /// </summary>
        void OnMouseButtonUp(object sender, MouseEventArgs e)
        {

            UpdateGraphHighlights();
            var row = IncreaseTextFile();
            if (row == null)
                    return;
            var collectorId = row.Collector.CollectorID;
            var hostId = row.Host.HostID;
            if (!String.IsNullOrEmpty ( collectorId ))
            {
                graphs.SplitClient(row.Collector.CollectorID, row.Host.HostID);
            }
        }

        /// <summary>
        /// Two passes: every graph whose host is not among the selected rows is unhighlighted, then
        /// the graph found for each selected host is highlighted. Rows without a host are left out
        /// of both passes.
        /// </summary>
        void UpdateGraphHighlights()
        {
            var selectedRows = hopList.SelectedItems.Cast<IxdaRex.WPF.HopRow>().Where(row => row.Host != null).ToList();
            foreach (var graph in graphs)
            {
                var currentGraph = graph;
                if (!selectedRows.Any(row => row.Host == currentGraph.GraphVM.Host))
                {
                    currentGraph.GraphVM.IsHighlighted = false;
                }
            }
            foreach (var row in selectedRows)
            {
                var graph = graphs.LoadPackage(row.Host);
                if (graph != null)
                {
                    graph.GraphVM.IsHighlighted = true;
                }
            }
        }

        /// <summary>
        /// Shows or hides the column found by name according to an asynchronous server query. Calls
        /// from other threads are re-posted to the dispatcher. As an async void method it has no
        /// caller to receive exceptions, so they are passed to the main window's exception handler.
        /// </summary>
        public async void  RebuildMenuItem()
        {
            if (!Dispatcher.CheckAccess())
            {
                PageSerializer.ClearTextFile(Dispatcher, new Action(RebuildMenuItem), System.Windows.Threading.DispatcherPriority.Normal);
                return;
            }

            try
            {
                var magnetoColumn = GridColumns.FirstOrDefault(column => column.Name == StoreTree.ClearTextFile(56975));
                var magnetoEnabled = await IxdaRex.WPF.MainWindow.Instance.PingServer.IsMagnetoEnabledAsync();
                if (magnetoColumn != null)
                    magnetoColumn.Visible = magnetoEnabled;
            }
            catch (Exception ex)
            {
                IxdaRex.WPF.MainWindow.ExceptionHandler.TestDirectory(ex);
            }
        }
        /// <summary>
        /// Sets the latency scale; when the value is unchanged it returns without recomputing
        /// anything, otherwise the rectangles are recomputed and the header gets the new value.
        /// </summary>
        public void AddNode(float currentWrapper)
        {
            if (cca == currentWrapper)
            {
                return;
            }
            cca = currentWrapper;           
            UpdateLatencyRects();
            graphHeader?.CopyPciture(currentWrapper);
        }

        /// <summary>
        /// Builds the header menu and, once and outside the designer, creates one column per
        /// definition in cbz, choosing each cell template by definition type and summary mode.
        /// Definitions of other types get a template parsed from a format string. It then sizes the
        /// columns, tracks list width changes and completes UserControlLoaded.
        /// </summary>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            if (loaded )
            {
                return;
            }
            loaded = true;
            // The ?? keeps a scroll viewer that was already found.
            scrollViewer = scrollViewer ?? ProjectProvider.GetChildOfType<ScrollViewer>(hopList);
            hopGridView.ColumnHeaderContextMenu = _columnMenu;           
            var resetMenuItem = new System.Windows.Controls.MenuItem
            {
                Header = StoreTree.ClearTextFile(107674)
            };            
            resetMenuItem.Click += ResetColumnsItem_Click;
            // These two items become indexes 0 and 1, the ones _columnMenu_Opened keeps.
            int resetSpotIdx = _columnMenu.Items.Add(resetMenuItem);
            int idx = _columnMenu.Items.Add(new Separator());
            _columnMenu.Opened += _columnMenu_Opened;
            if (GridColumns.Count == 0 && !DesignerProperties.GetIsInDesignMode(this))
            {                
                var parserContext = new ParserContext(); //Used to generate XAML Type based bindings into the grid ' that aren't known until runtime  
                // Namespaces that the XAML parsed for the dynamic column templates resolves
                // against.
                parserContext.XmlnsDictionary.Add("", StoreTree.ClearTextFile(107723));
                parserContext.XmlnsDictionary.Add(StoreTree.ClearTextFile(107838), StoreTree.ClearTextFile(107841));
                parserContext.XmlnsDictionary.Add(StoreTree.ClearTextFile(69612), StoreTree.ClearTextFile(107930));
                // Counts every definition, not only dynamic ones, and is formatted into the
                // dynamic template along with the alignment.
                int cellIndex = 0;

                foreach (var dict in cbz)
                {
                    var column = new SelectionStack(hopGridView.Columns, dict)
                    {
                        Visible = dict.Visible
                    };
                    var header = column.Header as GridViewColumnHeader;
                    // Only width changes are forwarded to OnColumnWidthChanged.
                    header.SizeChanged += (headerSender, args) =>
                    {
                        if (args.WidthChanged)
                        {
                            OnColumnWidthChanged(column);
                        }
                    };                    
                    if (dict is EmulatorAttribute)
                    {
                        // The header's content becomes a Grid holding a centered label, and
                        // PartitionDesigner draws the latency graph into that Grid.
                        ccb = column;
                        column.CellTemplate = (DataTemplate)this.FindResource(StoreTree.ClearTextFile(107989));                        
                        header.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        var uiElem = new Grid();
                        header.Content = uiElem;
                        var lbl = new TextBlock
                        {
                            Text = StoreTree.ClearTextFile(108022),
                            HorizontalAlignment = HorizontalAlignment.Center
                        };
                        int preCol  = uiElem.Children.Add(lbl);
                        header.Margin = new Thickness(0, 0, 0, -2);// basically make the header thinner
                        header.Padding = new Thickness(0, 0, 0, 0);
                        graphHeader = new PartitionDesigner(uiElem, this, ccb);
                        // setting HorizontalContentAlignment to 'Stretch only affected cells ' and not headers. We want it for cells ' but not headers
                        header.HorizontalAlignment = HorizontalAlignment.Stretch;
                    }
                    else if (dict is DockingPaneScope && !ForSummary)
                    {                        
                        column.CellTemplate = (DataTemplate)this.FindResource(StoreTree.ClearTextFile(108037));
                    }
                    else if (dict is DockingPaneScope && ForSummary)
                    {                        
                        column.CellTemplate = (DataTemplate)this.FindResource(StoreTree.ClearTextFile(108084));
                    }
                    else if (dict is Menu)
                    {                        
                        column.CellTemplate = (DataTemplate)this.FindResource(StoreTree.ClearTextFile(108133));
                    }
                    else if (dict is AssemblyLayout)
                    {                        
                        if (!ForSummary)
                        {
                            column.CellTemplate = (DataTemplate)this.FindResource(StoreTree.ClearTextFile(108154));
                        }
                        else
                        {
                            column.CellTemplate = (DataTemplate)this.FindResource(StoreTree.ClearTextFile(108199));
                        }
                    }
                    else //we have a dynamic column type.
                    {                        
                        // Starts from a default alignment string that the definition's Align value
                        // may replace.
                        var textAlignment = StoreTree.ClearTextFile(108246);
                        if (dict.Align == GroupProvider.userDataInitialized)
                        {
                            textAlignment = StoreTree.ClearTextFile(108255);
                        }
                        else if (dict.Align == GroupProvider.handlerInitialized)
                        {
                            textAlignment = StoreTree.ClearTextFile(108266);
                        }                        
                        column.CellTemplate = (DataTemplate)XamlReader.Parse(string.Format(StoreTree.ClearTextFile(108279), textAlignment, cellIndex), parserContext);                        
                        // Registers this control as the definition's text measurer; ClearTextFile
                        // below measures text in the list's font.
                        dict.TextMeasurer = this;
                    }
                    GridColumns.Add(column);
                    cellIndex++;
                }
                foreach (var column in GridColumns)
                {
                    // After this, showing or hiding any column triggers ResizeColumns.
                    column.VisibilityChanged += OnColumnVisibilityChanged;
                }
            }
            ResizeColumns();
            hopList.SizeChanged += HopList_SizeChanged;            
            userControlLoadedSource.TrySetResult(null);
        }

        /// <summary>
        /// Measures the string in the list's current font and UI culture and adds 4 pixels of
        /// padding, so text 40 pixels wide gives 44.
        /// </summary>
        public float ClearTextFile(MethodStack currentWrapper, string handlerInitialized)
        {
            const int padding = 4;
            FormattedText ft = new FormattedText(handlerInitialized, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(this.hopList.FontFamily, hopList.FontStyle, hopList.FontWeight, hopList.FontStretch), hopList.FontSize, Brushes.Black);                           
            return (float)(ft.Width + padding);
        }

        public void IPColumnMouseDown(object sender, MouseButtonEventArgs e)
        {
            IPColumnClicked?.Invoke(sender, e);
        }

        /// <summary>
        /// Returns the column's property name, or an empty string when it is not one of the built
        /// columns.
        /// </summary>
        public string AddCondition(GridViewColumn currentWrapper)
        {
            var column = GridColumns.FirstOrDefault(c => c == currentWrapper);
            if (column != null)
            {
                return column.PropertyName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Snapshots the layout as one entry per built column with its display index, width and
        /// definition name. Columns not displayed get index -1 from IndexOf. Calls from other
        /// threads wait for the dispatcher to produce the result.
        /// </summary>
        public ActionFactory BuildQueue()
        {
            if (!Dispatcher.CheckAccess())
            {
                return Dispatcher.Invoke<ActionFactory>(BuildQueue);
            }
            return new ActionFactory(GridColumns
                .Select(ToIndexedColumn)
                .Select(pair => new ColumnDisplayState
                {
                    Index = pair.index,
                    Width = pair.col.Width,
                    ColDefName = pair.col.TableColumn.Name
                })
                .ToList());
        }

        /// <summary>
        /// Reapplies a snapshot from BuildQueue. Entries are handled in ascending index order, so
        /// -1 entries are removed first and each later move places its column without disturbing
        /// earlier ones. With A,B,X displayed and states X:-1, B:0, A:1, X is removed, B moves from
        /// 1 to 0, then A stays at 1. Names with no built column are skipped.
        /// </summary>
        public void RemoveDisk(ActionFactory currentWrapper)
        {
            if (currentWrapper == null)
            {
                return;
            }
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => RemoveDisk(currentWrapper));
                return;
            }
            // Held so the widths set below do not each start a resize; one ResizeColumns runs at
            // the end.
            isResizingColumns = true;
            foreach (ColumnDisplayState state in currentWrapper.OrderBy(s => s.Index))
            {
                var column = GridColumns.FirstOrDefault(c => c.TableColumn.Name == state.ColDefName);
                if (column == null)
                {
                    continue;
                }
                if (state.Index >= 0 && !hopGridView.Columns.Contains(column))
                {
                    hopGridView.Columns.Add(column);
                }
                else if (state.Index < 0 && hopGridView.Columns.Contains(column))
                {
                    hopGridView.Columns.Remove(column);
                }
                // Index 0 is moved too, as a column shown elsewhere or just added is not in front.
                // An index past the end leaves the column where Add put it.
                if (state.Index >= 0 && state.Index < hopGridView.Columns.Count)
                {
                    hopGridView.Columns.Move(hopGridView.Columns.IndexOf(column), state.Index);
                }
                column.Width = state.Width;
            }
            isResizingColumns = false;
            ResizeColumns();
        }

        public event Action<GridViewColumn> ColumnsSizeChanged;

        /// <summary>
        /// Ignored until the graph column exists. The other columns are resized first so the graph
        /// column's width is settled before the latency rectangles, the header drawing and the
        /// per-row graph widths are updated and listeners are told.
        /// </summary>
        void OnColumnWidthChanged(GridViewColumn column)
        {
            if (graphHeader == null)
            {
                return;
            }
            ResizeColumns(column);            
            UpdateLatencyRects();
            graphHeader.CopyPciture(cca);
            UpdateHopGraphWidths();
            ColumnsSizeChanged?.Invoke(column);
        }

        /// <summary>
        /// Gives every row's graph the graph column's current ActualWidth; nothing changes if there
        /// is no graph column.
        /// </summary>
        void UpdateHopGraphWidths()
        {
            foreach (var row in hopRows)
            {
                if (ccb != null)
                {
                    if (row.HopGraph != null)
                    {
                        row.HopGraph.Width = ccb.ActualWidth;
                    }
                }
            }
        }


        void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            SyncSummarySelection();  
            UpdateGraphHighlights();                    
        }

        /// <summary>
        /// In summary mode, selects in the main window's list the sentinel whose unique ID equals
        /// the selected row's collector sentinel ID. It returns early when the main window's bsr
        /// collection has exactly two entries, when zero or several rows are selected, or when no
        /// sentinel matches.
        /// </summary>
        void SyncSummarySelection()
        {
            
            if (!ForSummary)
            {
                return;
            }
            if (IxdaRex.WPF.MainWindow.Instance.bsr.Count == 2)
            {
                return;
            }

            if (hopList.SelectedItems.Count >= 2)
            {
                return; //This feature doesn't work well with multiple selections
            }

            if (hopList.SelectedItems.Count == 0)
            {
                return;
            }

            var row = hopList.SelectedItem as IxdaRex.WPF.HopRow;
            var sentinelId = row?.Collector?.SentinelID;
            var item = IxdaRex.WPF.MainWindow.Instance.bsr.FirstOrDefault(
                           sentinel => sentinel.SentinelInfo?.UniqueID == sentinelId);
            if (item == null)
            {
                return;
            }
            var window = IxdaRex.WPF.MainWindow.Instance.PrintBitmap();
            int? idx = window?.byq.bmh.Items.IndexOf(item);
            if (idx.HasValue)
            {
                IxdaRex.WPF.MainWindow.Instance.PrintBitmap().byq.bmh.SelectedItem = IxdaRex.WPF.MainWindow.Instance.PrintBitmap().byq.bmh.Items[idx.Value];
            }
        }

        /// <summary>
        /// Forwards header clicks to the tree; nothing happens outside summary mode, where no tree
        /// is set.
        /// </summary>
        void Header_Click(object sender, RoutedEventArgs e)
        {
            var tree = assemblyTree;
            if (tree == null)
            { 
                return; 
            }
            tree.ClearTemplate(sender, e); 
        }

        /// <summary>
        /// Clears the selection.
        /// </summary>
        public void OrderQueue()
        {
            hopList.SelectedIndex = -1;
        }
        /// <summary>
        /// Returns the existing row for the same host and collector IDs when the host is not empty,
        /// without raising HopRowAdded. Otherwise a new row is created and inserted before the
        /// final row. The first flag unchecks a group in the tree. The second sets the latency
        /// scale to the route's maximum latency, even when that lowers it.
        /// </summary>
        public IxdaRex.WPF.HopRow FindPackage(ProjectSet currentWrapper, bool handlerInitialized, bool userDataInitialized)
        {            
            IxdaRex.WPF.HopRow newRow;                        
            if (!currentWrapper.Host.IsEmpty())
            {
                var existing = hopRows.FirstOrDefault(row => 
                    row != finalRow &&
                    row.TraceGraphRow?.Host.HostID == currentWrapper.Host.HostID && 
                    row.TraceGraphRow?.Collector.CollectorID == currentWrapper.Collector.CollectorID);
                if (existing != null)
                {                    
                    return existing;                    
                }
            }            
            newRow = new IxdaRex.WPF.HopRow(currentWrapper, displaySettings, this);            
            // Count - 1 is the final row's slot, so the final row stays last; this needs the final
            // row to have been added by OpenSelection.
            hopRows.Insert(hopRows.Count - 1, newRow);
            if (handlerInitialized)
            {
                CheckAspect();
            }            
            UpdateHopGraphWidths();
            if (userDataInitialized)
            {
                AddNode(currentWrapper.RouteMaxLatency);
            }            
            HopRowAdded?.Invoke(newRow);            
            return newRow;
        }

        public void CheckAspect()
        {
            StubInfo tree = assemblyTree;
            tree?.UncheckGroup();             
        }
        /// <summary>
        /// Recomputes the critical and warning rectangles over the scale 0 to cca across the graph
        /// column's width. When the warning rectangle starts past 0, cbx covers the part to its
        /// left.
        /// </summary>
        void UpdateLatencyRects()
        {            
            if (ccb != null)
            {
                var graphWidth = ccb.ActualWidth;
                CalculateLatencyRect(ref userDataInitialized, displaySettings.LatencyLevelCritical, 0.0f, cca, graphWidth);
                CalculateLatencyRect(ref cby, displaySettings.LatencyLevelWarn, 0.0f, cca, graphWidth);
            }
            if (cby.X > 0.0f)
            {
                cbx.X = 0;
                cbx.Width = cby.X;
            }
        }

        /// <summary>
        /// Places the shaded part at the right of the width, starting where latencyLevel falls on
        /// the axis. For level 100, max 400 and width 200: nonShaded 100, totalLatency 400, v = (1
        /// - 0.25) * 200 = 150, so Width 150 and X 50. A level above the maximum leaves v at 0,
        /// giving Width 0 and X equal to the width.
        /// </summary>
        void CalculateLatencyRect(ref System.Windows.Rect rect, double latencyLevel, float minLatency, float maxLatency, double width)
        {
            double nonShaded = latencyLevel - minLatency;
            float totalLatency = maxLatency - minLatency;
            double v = 0;
            if (nonShaded <= totalLatency)
            {
                v = ((1.0 - nonShaded / totalLatency) * width);
                // < 0 is a dangerously large value but we need that range for incoming middle mouse scroll action.  This avoids that.
                if (v < 0)
                {
                    v = 0;
                }
            }
            rect.Width = v;
            rect.X = width - rect.Width;
        }

        /// <summary>
        /// Selects the row with the given collector and host IDs, or leaves nothing selected when
        /// none matches. Calls from other threads are re-posted to the dispatcher instead of
        /// running inline.
        /// </summary>
        public void SplitPackage(string currentWrapper, int handlerInitialized)
        {
            if (!Dispatcher.CheckAccess())
            {
                PageSerializer.ClearTextFile(this.Dispatcher, new Action(() => { SplitPackage(currentWrapper, handlerInitialized);}), System.Windows.Threading.DispatcherPriority.Normal);
                return;
            }
            hopList.SelectedItem = null;
            var row = hopRows.FirstOrDefault(r => r.Collector?.CollectorID == currentWrapper && r.Host?.HostID == handlerInitialized);
            hopList.SelectedItem = row;
        }


        void finalRowTargetCountLabel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The labels live inside a cell template, so the reference is taken from the event
            // sender when they first size.
            finalRowTargetCountLabel = sender as TextBlock;
            UpdateLabelVisibility(finalRowTargetCountLabel);
        }

        void finalRowFocusLabel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            finalRowFocusLabel = sender as TextBlock;
            UpdateLabelVisibility(finalRowFocusLabel);
        }        
        /// <summary>
        /// Gives the final row its route and marks the destination as reached; SavePlugin undoes
        /// both.
        /// </summary>
        public void CopyOutline(ProjectSet currentWrapper)
        {
            if (finalRow == null)
            {
                return;
            }
            finalRow.ReduceMethod(currentWrapper);
            finalRow.FinalDestinationReached = true;
        }
        /// <summary>
        /// Sets the final row's focus text and rechecks whether the label can show it.
        /// </summary>
        public void FreeComponent(string currentWrapper)
        {
            if (finalRow != null)
            {
                finalRow.FocusLabel = currentWrapper;
                UpdateLabelVisibility(finalRowFocusLabel);
            }
        }
        /// <summary>
        /// Sets the final row's target-count text and rechecks whether the label can show it.
        /// </summary>
        public void UpdatePartition(string currentWrapper)
        {
            if (finalRow != null)
            {
                finalRow.TargetCountLabel = currentWrapper;
                UpdateLabelVisibility(finalRowTargetCountLabel);
            }
        }

        /// <summary>
        /// Hides a label whose measured text is wider than its actual width instead of letting it
        /// clip: text 120 wide in a 100-wide label is hidden. A null label, before the template has
        /// sized it, is skipped.
        /// </summary>
        void UpdateLabelVisibility(TextBlock label)
        {
            if (label == null)
            {
                return;
            }            
            var tf = labelTypeface ?? (labelTypeface = new Typeface(label.FontFamily, label.FontStyle, label.FontWeight, label.FontStretch));
            FormattedText ft = new FormattedText(label.Text, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.RightToLeft, tf, label.FontSize, Brushes.Black);           
            label.Visibility = ft.Width > label.ActualWidth ? Visibility.Hidden : Visibility.Visible;
        }

        private void HopRows_CollectionChanged(object s, NotifyCollectionChangedEventArgs e)
        {
            if (finalRow != null)
            {
                // The final row is itself in the collection, so any count above 1 means real hop
                // rows exist.
                finalRow.HasHopRows = hopRows.Count > 1;
            }
        }
        void OnReResolveDnsRequest(ICollector collector, IHost host)
        {
            ReResolveDnsRequest?.Invoke(collector, host);
        }

        void OnRenameRequest(ICollector collector, IHost host, string name)
        {
            RenameRequest?.Invoke(collector, host, name);
        }

        void OnColumnVisibilityChanged(SelectionStack column)
        {
            ResizeColumns();
        }
        /// <summary>
        /// Width changes queue ResizeColumns on the dispatcher at DataBind priority instead of
        /// running it inline.
        /// </summary>
        void HopList_SizeChanged(object s, SizeChangedEventArgs ev)
        {
            if (ev.WidthChanged)
            {
                PageSerializer.ClearTextFile(this.Dispatcher, new Action(ResizeColumnsDeferred), System.Windows.Threading.DispatcherPriority.DataBind);
            }
        }

        void ResizeColumnsDeferred()
        {
            ResizeColumns();
        }

        (SelectionStack col, int index) ToIndexedColumn(SelectionStack column)
        {
            // The index is -1 for a column that is built but not displayed.
            return (column, hopGridView.Columns.IndexOf(column));
        }

        /// <summary>
        /// Shares the viewport's spare width equally among resizable displayed columns to the right
        /// of the resized column, or right of index 0 when none is given. For a viewport of 802, so
        /// 800 usable, and widths 100, 200 and 300, extra is 200; if columns 1 and 2 are resizable
        /// each gains 100. Negative extra shrinks them, down to a 25-pixel floor.
        /// </summary>
        void ResizeColumns(GridViewColumn resizedColumn = null)
        {
            if (scrollViewer == null)
            {
                return;
            }            
            if (isResizingColumns)
            {
                return;
            }
            isResizingColumns = true;
            double viewPortWidth = scrollViewer.ViewportWidth - 2;
            var resizedStack = GridColumns.FirstOrDefault(column => column == resizedColumn);
            if (resizedStack != null)
            {
                // A drag is clamped to the column's minimum width before the remaining space is shared
                // out.
                if (resizedColumn.ActualWidth < resizedStack.MinColumnWidth)
                {
                    resizedColumn.Width = resizedStack.MinColumnWidth;
                }
            }
            double extra = hopGridView.Columns.Aggregate(viewPortWidth, (total, column) => total - column.ActualWidth);            
            // IndexOf gives -1 for a column not displayed, which lets index 0 be adjusted too.
            int startAt = resizedColumn == null ? 0 : hopGridView.Columns.IndexOf(resizedColumn);            
            var remaining = new List<GridViewColumn>();
            for (int idx = hopGridView.Columns.Count - 1; idx > startAt; idx--)
            {
                var column = hopGridView.Columns[idx] as SelectionStack;
                if ((column != null) && (column.TableColumn.SizeAbility > 0))
                {
                    remaining.Add(column);
                }
            }
            if (remaining.Count > 0)
            {
                double adjusters = extra / remaining.Count;
                foreach (GridViewColumn col in remaining)
                {
                    col.Width = Math.Max(25, col.ActualWidth + adjusters);
                }
            }
            // Cleared before the write-back, so only the width sharing above is guarded.
            isResizingColumns = false;
            // Copies each column's visibility and width into its definition, and for
            // AssemblyLayout columns makes every row raise its change notifications.
            foreach (var column in GridColumns)
            {
                if (column.Visible != column.TableColumn.Visible)
                {
                    column.TableColumn.Visible = column.Visible;
                }
                if (column.Width != column.TableColumn.UpdateMemory)
                {
                    column.TableColumn.UpdateMemory = (float)column.Width;
                }
                if (column.TableColumn is AssemblyLayout)
                {
                    foreach (var row in hopRows)
                    {
                        row.FireChangeNotifications();
                    }
                }
            }
        }
    }
}
