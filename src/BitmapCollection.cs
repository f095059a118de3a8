/*
 * Keeps an observable list of timegraph view models in step with the toolbar's set of views, and
 * sizes them to fit or scroll inside an items control and an optional scroll viewer. Toolbar
 * add/remove events rebuild the list on the UI thread, and the list is then reordered by hop
 * number unless it is a summary. Every collection change and every size change of the items
 * control or the container re-runs TestDirectory. TestDirectory recomputes each item's height and
 * switches scrolling on or off. Without a container the scroll-related methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using Seldevel.Model;
using Seldevel.Settings;
using System.Threading;

namespace IxdaRex
{
    public class BitmapCollection : System.Collections.ObjectModel.ObservableCollection<ReferenceProvider>
    {
        private bool forSummary;
        private PathContext graphTemporals;
        private DisplaySettings displaySettings;
        private DispatcherTimer scrollTimer;
        private ScrollViewer container;
        private ItemsControl itemsControl;
        private Toolbar tgvmCollection;
        private int scrollTimerTicks;

        public BitmapCollection(PathContext graphTemporals, DisplaySettings displaySettings, Toolbar tgvmCollection, ItemsControl itemsControl, bool forSummary, ScrollViewer container = null)
        {
            // The timer stops itself on its first tick, so once started it runs for a single 750
            // ms interval.
            ScrollTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(750) };
            ScrollTimer.Tick += OnScrollTimerTick;
            ForSummary                            = forSummary;
            _itemsControl                         = itemsControl;
            GraphTemporals                        = graphTemporals;
            DisplaySettings                       = displaySettings;
            _tgvmCollection                       = tgvmCollection;
            _itemsControl.SizeChanged             += OnItemsControlSizeChanged;
            // Binding ItemsSource to this collection makes every Add, Remove and Move show up in
            // the control at once.
            _itemsControl.ItemsSource             = this;
            tgvmCollection.AddedRemovedTimegraphHost += OnGroupsChanged;
            CollectionChanged                     += OnCollectionChanged;

            // With no container, heights are still laid out from the items control's own size, but
            // no scrolling is ever set up.
            if (container == null) return;

            _container               =  container;
            _container.SizeChanged   += ItemsControlSizeChanged;
            TestDirectory();
        }

        /// <summary>
        /// Read from the toolbar's settings on each access, so a settings change applies at the
        /// next layout without any cached value.
        /// </summary>
        public int tgHeight => _tgvmCollection.GetHeightFromSettings();

        public bool ForSummary
        {
            get { return forSummary; }
            set { forSummary = value; }
        }

        public PathContext GraphTemporals
        {
            get { return graphTemporals; }
            set { graphTemporals = value; }
        }

        public DisplaySettings DisplaySettings
        {
            get { return displaySettings; }
            set { displaySettings = value; }
        }

        public DispatcherTimer ScrollTimer
        {
            get { return scrollTimer; }
            set { scrollTimer = value; }
        }

        private ScrollViewer _container
        {
            get { return container; }
            set { container = value; }
        }

        private ItemsControl _itemsControl
        {
            get { return itemsControl; }
            set { itemsControl = value; }
        }

        private Toolbar _tgvmCollection
        {
            get { return tgvmCollection; }
            set { tgvmCollection = value; }
        }

        private int                _scrollTimerTicks
        {
            get { return scrollTimerTicks; }
            set { scrollTimerTicks = value; }
        }

        /// <summary>
        /// Runs the action synchronously at Send priority on the items control's dispatcher and
        /// gives up after the timeout; new graph view models receive this as their main-thread
        /// invoker.
        /// </summary>
        private void DoOnMainThread(Action action, TimeSpan timeout) { ((_itemsControl.Dispatcher)).Invoke(action, DispatcherPriority.Send, CancellationToken.None, timeout); }
        /// <summary>
        /// Called when Groups change (adding new, removing nodes)
        /// </summary>
        /// <param name="groups"></param>
        private void OnGroupsChanged(BuilderStream groups)
        {
            // The invoker is set before the thread check, so it is already in place when the call
            // is re-posted to the UI thread.
            if (groups.NewTimeGraphVM != null)
                groups.NewTimeGraphVM.InvokeOnMainThread = DoOnMainThread;

            // This code should always be run on the UI thread
            if (!_itemsControl.Dispatcher.CheckAccess())
            {
                // Off the UI thread, the same call is handed back through the dispatcher, and this
                // pass returns without touching the collection.
                PageSerializer.ClearTextFile(_itemsControl.Dispatcher, () => OnGroupsChanged(groups), DispatcherPriority.Normal);
                return;
            }

            var mvmCollections = _tgvmCollection.GetAllViews();

            //Remove nodes
            var nodes = this.ToArray();
            for (int i = 0; i < nodes.Length; i++)
            {
                var node = nodes[i];
                //Node no longer exists, remove it
                if (!mvmCollections.Any(mv => mv == node.GraphVM))
                {
                    // Unsubscribing here keeps a removed view model from calling back into this
                    // collection later.
                    node.GraphVM.UnregisterView -= OnUnregisterView;
                    this.Remove(node);
                }
            }

            //Add nodes
            foreach (var mvmCollection in mvmCollections)
            {
                //Node doesn't exist, create it
                if (!this.Any(node => node.GraphVM == mvmCollection))
                {
                    mvmCollection.UnregisterView += OnUnregisterView;

                    var node = new ReferenceProvider(this, mvmCollection, GraphTemporals, DisplaySettings, _container);
                    node.TimegraphMousedOverEvent += TimeGraphMouseover;
                    this.Add(node);

                    // With auto scrolling, the view jumps to Count * tgHeight, the bottom of the
                    // list, so the new node is visible.
                    if (_container?.VerticalScrollBarVisibility == ScrollBarVisibility.Auto)
                    {
                        _container?.ScrollToVerticalOffset(this.Count() * tgHeight);
                    }
                }
            }
            if (!ForSummary)
                IncreaseActivity();

            // The control is told to re-read HasItems after the add and remove steps.
            _itemsControl.InvalidateProperty(ItemsControl.HasItemsProperty);
        }

        /// <summary>
        /// Closes the ReduceMethod popup on every node whose collector does not match the
        /// moused-over one.
        /// </summary>
        private void TimeGraphMouseover(string collectorId)
        {
            foreach (var node in this)
            {
                //Logically this should always rule out the current timegraph.
                if (!AspectTable.ReduceMethod(node.GraphVM.Collector.CollectorID, collectorId))
                {
                    node.GraphCanvas.ReduceMethod.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Returns TimeGraph matching the associated host
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        public ReferenceProvider LoadPackage(Seldevel.Model.IHost host)
        {
            // The match compares hosts with ==, which on an interface is reference equality. A
            // null host returns null without searching.
            return host != null ? this.FirstOrDefault(node => node.GraphVM.Host == host) : null;
        }

        [Obsolete("Warning: Do not use Add, use AddTimeGraph() instead or unintended results will occur.")]
        public void ClearOutline(ReferenceProvider node) { throw new Exception("Do not use ClearOutline(), use RemoveTimeGraph() instead or unintended results will occur."); }


        public void IncreaseActivity()
        {
            // OrderBy is stable, so nodes with equal hop numbers keep their current order.
            var sortedNodes = this.OrderBy(node => node.GraphVM.HopNumber).ToList();
            UnregisterView(sortedNodes);
        }

        /// <summary>
        /// Moves each node into its sorted slot in place. Example: [c,a,b] sorted to [a,b,c] gives
        /// Move(1,0) to [a,c,b], then Move(2,1) to [a,b,c]. Using Move instead of clear-and-add
        /// keeps the same item objects in the bound control.
        /// </summary>
        public void UnregisterView(List<ReferenceProvider> sortedNodes)
        {
            for (var i = 0; i < sortedNodes.Count; i++)
            {
                var idx = IndexOf(sortedNodes[i]);
                if (idx != i)
                    Move(idx, i);
            }
        }

        private void OnUnregisterView(object sender, ushort value)
        {
            // The re-sort is queued on the main window's dispatcher, so it runs after the
            // unregistering code has returned.
            PageSerializer.ClearTextFile(WPF.MainWindow.Instance.Dispatcher, CleanFile, DispatcherPriority.Normal);
        }

        public void TestDirectory()
        {
            var actualHeight = _container?.ActualHeight ?? _itemsControl.ActualHeight;
            // A zero height means no layout has happened yet, so nothing is resized.
            if(actualHeight.Equals(0.0)) return;

            // Example: height 600 with 4 items gives 150 each. If tgHeight is 200, the container
            // switches to scrolling and each item gets 200. With no items the division yields
            // infinity, so the non-scrolling branch is taken.
            var timeGraphArrangedHeight = (actualHeight / Count);
            //Determine if item is too small. If it's too small enable scrolling
            if (timeGraphArrangedHeight < tgHeight)
            {
                // Without a container, items that are too small keep the reduced height, because
                // there is nothing to scroll.
                if (_container != null)
                {
                    timeGraphArrangedHeight = tgHeight;
                    _container.CanContentScroll               = true;
                    _container.VerticalScrollBarVisibility    = ScrollBarVisibility.Auto;
                }
            }else if (_container != null)
            {
                _container.CanContentScroll            = false;
                _container.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }

            foreach (var tg in this)
            {
                tg.Height = timeGraphArrangedHeight;
                tg.JoinSymbol();
            }
        }

        public void LoadBitmap()
        {
            foreach (var node in this)
            {
                node.JoinSymbol();
            }
        }

        /// <summary>
        /// Scrolls just enough to bring the node matching the collector and host into view,
        /// centring it when it lies outside the viewport.
        /// </summary>
        public void SplitClient(string collectorId, int hostId)
        {
            if (_container == null) return;

            var count = -1;
            for (var i = 0; i < Items.Count; i++)
            {
                var graphvm = Items[i].GraphVM;
                if (AspectTable.ReduceMethod(graphvm.Collector.CollectorID, collectorId))
                {
                    if (graphvm.Host.HostID == hostId)
                    {
                        count = i;
                        break;
                    }
                }
            }
            if (count != -1)
            {
                // Example: a viewport of 300 with tgHeight 100 shows 3 items. An offset of 500
                // makes item 5 the top one. For target 9, middle = 9 - Math.Round(1.5) = 7, and
                // since 9 - 5 >= 3 the view scrolls to 700.
                var viewportItemsCount = Math.Round(_container.ViewportHeight / tgHeight);
                var topVisibleItem     = Math.Round(_container.VerticalOffset / tgHeight);
                var middle             = (count - Math.Round(viewportItemsCount / 2));

                if (count <= topVisibleItem)
                {
                    // Any target above the top item scrolls. A target that is exactly the top item
                    // does not scroll, because its distance 0 never exceeds the viewport count.
                    if ((topVisibleItem - count) > viewportItemsCount || count < topVisibleItem)
                    {
                        _container.ScrollToVerticalOffset(middle * tgHeight);
                    }
                }
                else
                {
                    if ((count - topVisibleItem) >= viewportItemsCount)
                    {
                        _container.ScrollToVerticalOffset(middle * tgHeight);
                    }
                }
            }
        }

        private void OnScrollTimerTick(object sender, EventArgs e)
        {
            if (++_scrollTimerTicks > 0)
            {
                ScrollTimer.Stop();
                _scrollTimerTicks = 0;
            }
        }

        private void OnItemsControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            TestDirectory();
        }
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            TestDirectory();
        }
        private void ItemsControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            TestDirectory();
        }
        /// <summary>
        /// Runs on the dispatcher after a view unregisters and repeats the hop-number sort unless
        /// the list is a summary.
        /// </summary>
        private void CleanFile()
        {
            if (!ForSummary)
                IncreaseActivity();
        }

    }
}
