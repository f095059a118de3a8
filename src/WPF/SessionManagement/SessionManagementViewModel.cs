using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using Seldevel.Controller;
using Seldevel.Persistence;

namespace IxdaRex.WPF.SessionManagement
{
	/// <summary>
	/// The session browser's view model (ServerProvider): the sessions the service has stored,
	/// and opening, exporting, deleting and the dynamic-DNS mode of the selected ones, all through
	/// the service's PingServer. Opening a session hands its collector ID to the main window.
	/// </summary>
	public class SessionManagementViewModel : ISessionManagementViewModel
	{
		readonly ServerConnection connection;
		readonly Action<string> openCollector;
		readonly Dispatcher dispatcher;
		readonly ObservableCollection<ISessionSnapshot> sessions = new ObservableCollection<ISessionSnapshot>();
		readonly ICollectionView sessionsView;
		SessionPersistenceMode? expectedPersistenceModel;

		public SessionManagementViewModel(ServerConnection connection, Action<string> openCollector)
		{
			this.connection = connection;
			this.openCollector = openCollector;
			dispatcher = Dispatcher.CurrentDispatcher;
			sessionsView = CollectionViewSource.GetDefaultView(sessions);
			sessionsView.Filter = item => expectedPersistenceModel == null || ((ISessionSnapshot)item).PersistenceMode == expectedPersistenceModel;
			CancelCommand = new WindowInvoker(() => ClosableParent?.ReduceMethod());
			DeleteSessionsCommand = new WindowInvoker(DeleteSessions, HasSelection);
			OpenSessionsCommand = new WindowInvoker(OpenSessions, HasSelection);
			ExportSessionsCommand = new WindowInvoker(ExportSessions, HasSelection);
			EnableDynDnsCommand = new WindowInvoker(() => SetDynamicDnsMode(DynamicDnsMode.Auto), HasSelection);
			DisableDynDnsCommand = new WindowInvoker(() => SetDynamicDnsMode(DynamicDnsMode.Off), HasSelection);
		}

		public DriveContext ClosableParent { get; set; }

		public ICollectionView SessionsView => sessionsView;

		public IList SelectedSessions { get; set; }

		public ICommand CancelCommand { get; }

		public ICommand DeleteSessionsCommand { get; }

		public ICommand OpenSessionsCommand { get; }

		public ICommand ExportSessionsCommand { get; }

		public ICommand EnableDynDnsCommand { get; }

		public ICommand DisableDynDnsCommand { get; }

		public SessionPersistenceMode? ExpectedPersistenceModel
		{
			get => expectedPersistenceModel;
			set
			{
				expectedPersistenceModel = value;
				sessionsView.Refresh();
			}
		}

		/// <summary>
		/// Asks the service for its stored sessions; runs off the UI thread, the list is filled on
		/// it.
		/// </summary>
		public void Load()
		{
			ISessionSnapshot[] stored = connection.PingServer.GetAllStoredSessions();
			PageSerializer.ClearTextFile(dispatcher, () =>
			{
				sessions.Clear();
				foreach (var session in stored)
					sessions.Add(session);
			}, DispatcherPriority.Normal);
		}

		public void Closing()
		{
		}

		bool HasSelection()
		{
			return SelectedSessions != null && SelectedSessions.Count > 0;
		}

		ISessionSnapshot[] Selection()
		{
			return SelectedSessions?.OfType<ISessionSnapshot>().ToArray() ?? new ISessionSnapshot[0];
		}

		void OpenSessions()
		{
			foreach (var session in Selection())
				openCollector(connection.PingServer.LoadSession(session.SessionID));
			ClosableParent?.ReduceMethod();
		}

		void DeleteSessions()
		{
			foreach (var session in Selection())
				connection.PingServer.DeleteSession(session.SessionID);
			Load();
		}

		/// <summary>
		/// Each selected session is written to a CSV file the user picks.
		/// </summary>
		void ExportSessions()
		{
			foreach (var session in Selection())
			{
				var dialog = new SaveFileDialog { FileName = session.DisplayName + ".csv", Filter = "CSV (*.csv)|*.csv" };
				if (dialog.ShowDialog() != true)
					continue;
				string collectorID = connection.PingServer.LoadSession(session.SessionID);
				using (var file = File.Create(dialog.FileName))
					connection.PingServer.SaveCsv(collectorID, file);
			}
		}

		void SetDynamicDnsMode(DynamicDnsMode mode)
		{
			foreach (var session in Selection())
			{
				string collectorID = connection.PingServer.LoadSession(session.SessionID);
				connection.PingServer.GetCollectorByID(collectorID)?.SetDynamicDnsMode(mode);
			}
			Load();
		}
	}
}
