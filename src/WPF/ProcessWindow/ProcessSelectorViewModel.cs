namespace IxdaRex.WPF.ProcessWindow
{
	using System;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Net;
	using System.Net.NetworkInformation;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Threading;

	/// <summary>
	/// The process selector's view model (ContextSite): the machine's established TCP connections,
	/// refreshed every two seconds, and the command that starts a trace to the remote address of
	/// the current one through the opener's action.
	/// </summary>
	public class ProcessSelectorViewModel : IProcessSelectorViewModel, IProcessSelectorViewModelCommands, IDisposable
	{
		private readonly ObservableCollection<TcpConnectionInformation> foundConnections = new ObservableCollection<TcpConnectionInformation>();
		private readonly ICollectionView foundConnectionsView;
		private readonly Action<IPAddress> startTrace;
		private readonly DispatcherTimer refreshTimer;

		public ProcessSelectorViewModel(Action<IPAddress> startTrace)
		{
			this.startTrace = startTrace;
			foundConnectionsView = CollectionViewSource.GetDefaultView(foundConnections);
			StartTraceCommand = new WindowInvoker(StartTrace, () => foundConnectionsView.CurrentItem != null);
			Refresh();
			refreshTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
			refreshTimer.Tick += (sender, e) => Refresh();
			refreshTimer.Start();
		}

		public ICollectionView FoundConnectionsView => foundConnectionsView;

		public ICommand StartTraceCommand { get; }

		/// <summary>
		/// Keeps the rows that are still open, in their place, and adds the new ones.
		/// </summary>
		private void Refresh()
		{
			var current = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
				.Where(connection => connection.State == TcpState.Established && !IPAddress.IsLoopback(connection.RemoteEndPoint.Address))
				.ToList();
			foreach (var gone in foundConnections.Where(row => !current.Any(connection => SameConnection(connection, row))).ToList())
				foundConnections.Remove(gone);
			foreach (var added in current.Where(connection => !foundConnections.Any(row => SameConnection(connection, row))))
				foundConnections.Add(added);
		}

		private static bool SameConnection(TcpConnectionInformation first, TcpConnectionInformation second)
		{
			return first.LocalEndPoint.Equals(second.LocalEndPoint) && first.RemoteEndPoint.Equals(second.RemoteEndPoint);
		}

		private void StartTrace()
		{
			var connection = foundConnectionsView.CurrentItem as TcpConnectionInformation;
			if (connection != null)
				startTrace(connection.RemoteEndPoint.Address);
		}

		public void Dispose()
		{
			refreshTimer.Stop();
		}
	}
}
