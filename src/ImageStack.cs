/*
 * Keeps an observable list of PackageSerializer containers in step with the BuilderInfo view
 * models of a DirectoryStream and serves it as the ItemsSource of an ItemsControl. Each
 * LoadConnection update is moved onto the UI thread, drops containers whose view model has gone,
 * wraps new view models and re-sorts by hop number unless the stack is for a summary. Resizes and
 * collection changes re-run ListPane to share out the height.
 */
namespace IxdaRex
{
	using IxdaRex.WPF;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;
	using System.Linq;
	using Seldevel.Settings;
	using Seldevel.Utilities;
	using Seldevel.Log;
	
	public class ImageStack :
		ObservableCollection<PackageSerializer>
	{
		private bool _forSummary;
		private PaneSite _graphTemporals;
		private DisplaySettings _displaySettings;
		private DispatcherTimer _scrollTimer;
		private ScrollViewer _containerBacking;
		private ItemsControl _itemsControlBacking;
		private DirectoryStream _tgvmCollectionBacking;
		private int _scrollTimerTicksBacking;
		
		public ImageStack(PaneSite graphTemporals,
			DisplaySettings displaySettings,
			DirectoryStream tgvmCollection,
			ItemsControl itemsControl,
			bool forSummary,
			ScrollViewer container = null)
		{
			// The tick handler stops this timer on its first tick, so once started it fires once,
			// 750 ms later.
			ScrollTimer = new DispatcherTimer();
			ScrollTimer.Interval = TimeSpan.FromMilliseconds(750);
			ScrollTimer.Tick += ScrollTimer_Tick;
			
			ForSummary = forSummary;
			_itemsControl = itemsControl;
			GraphTemporals = graphTemporals;
			DisplaySettings = displaySettings;
			_tgvmCollection = tgvmCollection;
			_itemsControl.SizeChanged += ItemsControl_SizeChanged;
			_itemsControl.ItemsSource = this;
			tgvmCollection.LoadConnection +=
				OnGraphsUpdated;
			CollectionChanged +=
				ImageStack_CollectionChanged;
			
			if (container != null)
			{
				_container = container;
				_container.SizeChanged += Container_SizeChanged;
				ListPane();
			}
		}
		
		public int tgHeight
		{
			get
			{
				// The settings delegate is called on every read, so sizing and scroll arithmetic
				// use the current configured height.
				return _tgvmCollection.GetHeightFromSettings.Invoke();
			}
		}
		
		public bool ForSummary
		{
			get { return _forSummary; }
			set { _forSummary = value; }
		}
		
		public PaneSite GraphTemporals
		{
			get { return _graphTemporals; }
			set { _graphTemporals = value; }
		}
		
		public DisplaySettings DisplaySettings
		{
			get { return _displaySettings; }
			set { _displaySettings = value; }
		}
		
		public DispatcherTimer ScrollTimer
		{
			get { return _scrollTimer; }
			set { _scrollTimer = value; }
		}
		
		ScrollViewer _container
		{
			get { return _containerBacking; }
			set { _containerBacking = value; }
		}
		
		ItemsControl _itemsControl
		{
			get { return _itemsControlBacking; }
			set { _itemsControlBacking = value; }
		}
		
		DirectoryStream _tgvmCollection
		{
			get { return _tgvmCollectionBacking; }
			set { _tgvmCollectionBacking = value; }
		}
		
		int _scrollTimerTicks
		{
			get { return _scrollTimerTicksBacking; }
			set { _scrollTimerTicksBacking = value; }
		}
		
		/// <summary>
		/// Runs the action synchronously on the items control's dispatcher at Send, the highest
		/// priority, giving up after the timeout; new view models receive it as InvokeOnMainThread.
		/// </summary>
		void InvokeOnDispatcher(Action action, TimeSpan timeout)
		{
			_itemsControl.Dispatcher.Invoke(action,
				DispatcherPriority.Send, System.Threading.CancellationToken.None,
				timeout);
		}
		
		private void OnGraphsUpdated(CommandTable update)
		{
			if (update.NewTimeGraphVM != null)
				update.NewTimeGraphVM.InvokeOnMainThread = InvokeOnDispatcher;

			// Off the UI thread, the same update is handed with the UI dispatcher to
			// DiskTable.SplitSymbol and this call returns, so the reconciliation below runs only
			// when the dispatcher grants access.
			if (!_itemsControl.Dispatcher.CheckAccess())
			{
				DiskTable.SplitSymbol(_itemsControl.Dispatcher, new Action(() =>
				{
					OnGraphsUpdated(update);
				}), DispatcherPriority.Normal);
				return;
			}
			
			var trr = _tgvmCollection.BatchBuildDrive();
			
			// Removals iterate over an array snapshot, so Remove inside the loop cannot shift
			// items still to be checked.
			var trs = this.ToArray();
			for (int i = 0; i < OutlineOptions.SplitSymbol(trs); i++)
			{
				PackageSerializer rootTimeGraphVM = trs[i];
				if (!trr.Any(tgvm => tgvm == rootTimeGraphVM.GraphVM))
				{
					// Unhooking first stops a removed view model from triggering further sorts of
					// this stack.
					rootTimeGraphVM.GraphVM.ClearStream -= OnGraphOrderChanged;
					Remove(rootTimeGraphVM);
				}
			}
			
			foreach (BuilderInfo tgvm in trr)
			{
				// Only view models without a container get one, so repeated updates add no
				// duplicates; each new one is hooked for reordering and mouse-over.
				if (!this.Any(tgC => tgC.GraphVM == tgvm))
				{
					tgvm.ClearStream += OnGraphOrderChanged;
					PackageSerializer tgC = new PackageSerializer(
						this, tgvm,
						GraphTemporals,
						DisplaySettings, _container);
					tgC.TimegraphMousedOverEvent +=
						OnTimegraphMousedOver;
					
					Add(tgC);
					if (_container?.VerticalScrollBarVisibility == ScrollBarVisibility.Auto)
						_container?.ScrollToVerticalOffset(this.Count() * tgHeight);
				}
			}
			
			if (!ForSummary)
				CleanIcon();
			
			_itemsControl.InvalidateProperty(ItemsControl.HasItemsProperty);
		}
		
		/// <summary>
		/// Sets GraphCanvas.SplitSymbol.IsOpen to false on every container whose collector ID does
		/// not match hostId by ConnectionResolver.SplitSymbol; matching containers are left as they
		/// are.
		/// </summary>
		private void OnTimegraphMousedOver(string hostId)
		{
			foreach (var tgC in this)
			{
				if (!ConnectionResolver.SplitSymbol(
					tgC.GraphVM.Collector.CollectorID, hostId))
				{
					tgC.GraphCanvas.SplitSymbol.IsOpen = false;
				}
			}
		}
		
		/// <summary>
		/// == on an interface type compares references; a null host returns null without scanning.
		/// </summary>
		public PackageSerializer SelectVector(Seldevel.Model.IHost host)
		{
			if (host != null)
			{
				return this.FirstOrDefault(tgC => tgC.GraphVM.Host == host);
			}
			return null;
		}
		
		[Obsolete(
			"Warning: Do not use Add, use AddTimeGraph() instead or unintended results will occur.")]
		public void DeleteAddin(PackageSerializer timeGraph)
		{
			throw new Exception(
				"Warning: Do not use Add, use AddTimeGraph() instead or unintended results will occur.");
		}
		
		[Obsolete("Do not use")]
		public void SelectPackage(PackageSerializer timeGraph)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Move the timegraphs into hop number order.
		/// </summary>
		public void CleanIcon()
		{
			var sorted = this.OrderBy(tg => tg.GraphVM.HopNumber).ToList();

			ClearStream(sorted);
		}
		
		/// <summary>
		/// Places sorted[i] at position i in turn; earlier positions are already final, so each
		/// Move pulls from later. For [C,A,B] sorted to [A,B,C]: Move(1,0) gives [A,C,B], Move(2,1)
		/// gives [A,B,C]. Each Move re-runs ListPane via CollectionChanged; an item missing from
		/// this collection gives IndexOf -1 and Move throws.
		/// </summary>
		public void ClearStream(List<PackageSerializer> sorted)
		{
			// We must move timegraphs in a particular order to make this work correctly
			for (var i = 0; i < sorted.Count; i++)
			{
				var currentIndex = IndexOf(sorted[i]);
				if (currentIndex != i)
					Move(currentIndex, i);
			}
		}

		private void OnGraphOrderChanged(object sender, ushort e)
		{
			DiskTable.SplitSymbol(
				MainWindow.Instance.Dispatcher, new Action(SortIfNeeded),
				DispatcherPriority.Normal);
		}
		
		public void ListPane()
		{
			// The ScrollViewer's height is used when one was given; a zero height leaves every
			// container unchanged.
			var totalAvailableHeight = _container?.ActualHeight ?? _itemsControl.ActualHeight;
			if (totalAvailableHeight.Equals(0)) return;
			
			// With 600 available and 4 items each gets 150; if tgHeight is 200, a container forces
			// 200 each and turns scrolling on, while without one they stay 150. An empty stack
			// divides to infinity and sizes nothing.
			double perItemHeight = totalAvailableHeight / Count;
			if (perItemHeight < tgHeight)
			{
				if (_container != null)
				{
					perItemHeight = tgHeight;
					_container.CanContentScroll = true;
					_container.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
				}
			}
			else
			{
				if (_container != null)
				{
					_container.CanContentScroll = false;
					_container.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
				}
			}
			
			foreach (PackageSerializer tgC in this)
			{
				tgC.Height = perItemHeight;
				tgC.BatchBuildDrive();
			}
		}
		
		public void UnregisterBitmap()
		{
			foreach (var tgC in this)
			{
				tgC.BatchBuildDrive();
			}
		}
		
		
		public void SearchComponent(string hostId, int hostNumber)
		{
			if (_container != null)
			{
				var tgIndex = -1;
				// Finds the first container whose collector matches hostId and whose host ID
				// equals hostNumber; with no match nothing scrolls.
				for (int i = 0; i < Items.Count; i++)
				{
					var tgc = Items[i].GraphVM;
					if (ConnectionResolver.SplitSymbol(
						tgc.Collector.CollectorID, hostId))
					{
						if (tgc.Host.HostID == hostNumber)
						{
							tgIndex = i;
							break;
						}
					}
				}
				
				if (tgIndex != -1)
				{
					// Works in rows of tgHeight: a 400 viewport, rows of 100 and offset 300 give
					// four rows per page with row 3 on top. Index 9 is 6 rows down, at least a
					// page, so it scrolls to row 7, offset 700, centring it.
					double numPerPage = Math.Round(
						_container.ViewportHeight / tgHeight);
					double currentOffset = Math.Round(
						_container.VerticalOffset / tgHeight);
					double targetIndex = tgIndex - Math.Round(numPerPage / 2);
					
					if (tgIndex <= currentOffset)
					{
						// This scrolls whenever the graph lies above the top row; one exactly at
						// the top row stays put.
						if ((currentOffset - tgIndex) > numPerPage ||
							tgIndex < currentOffset)
						{
							_container.ScrollToVerticalOffset(targetIndex
											  * tgHeight);
						}
					}
					else
					{
						if ((tgIndex - currentOffset) >= numPerPage)
						{
							_container.ScrollToVerticalOffset(targetIndex
											  * tgHeight);
						}
					}
				}
			}
		}
		
		private void ScrollTimer_Tick(object sender, EventArgs e)
		{
			if (++_scrollTimerTicks > 0)
			{
				ScrollTimer.Stop();
				_scrollTimerTicks = 0;
				return;
			}
		}

		/// <summary>
		/// List the time graphs anew in the StackPanel.
		/// </summary>
		private void ItemsControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			ListPane();
		}

		/// <summary>
		/// List the time graphs anew in the StackPanel.
		/// </summary>
		private void ImageStack_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ListPane();
		}

		/// <summary>
		/// List the time graphs anew in the StackPanel.
		/// </summary>
		private void Container_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			ListPane();
		}

		private void SortIfNeeded()
		{
			if (!ForSummary)
				CleanIcon();
		}
		
	}
} // namespace IxdaRex
