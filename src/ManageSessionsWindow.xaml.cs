/*
 * Two session-management classes. ActivatorContext is a view model that builds two fixed session
 * snapshots in its constructor and leaves Load and Closing empty. ServerProvider is a window that
 * takes any ISessionManagementViewModel, makes it the data context, registers itself as the
 * model's closable parent and passes it the list's selected items. When the window loads, it runs
 * the model's Load on a background task and hands that task to GroupHelper.UpdateMemory with a
 * cancellation source. Cancelling that source closes the window, and unloading it calls the
 * model's Closing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;


namespace IxdaRex
{
	public class ActivatorContext : IxdaRex.WPF.SessionManagement.ISessionManagementViewModel
	{
		System.Windows.Input.ICommand cancelCommand;
		public System.Windows.Input.ICommand CancelCommand { get { return cancelCommand; } set { cancelCommand = value; } }

		DriveContext closableParent;

		/// <summary>
		/// The ServerProvider constructor sets this to itself, so the model can close the window
		/// that shows it.
		/// </summary>
		public DriveContext ClosableParent { get { return closableParent; } set { closableParent = value; } }

		System.Windows.Input.ICommand deleteSessionsCommand;
		public System.Windows.Input.ICommand DeleteSessionsCommand { get { return deleteSessionsCommand; } set { deleteSessionsCommand = value; } }

		System.Nullable<Seldevel.Persistence.SessionPersistenceMode> expectedPersistenceModel;
		public System.Nullable<Seldevel.Persistence.SessionPersistenceMode> ExpectedPersistenceModel { get { return expectedPersistenceModel; } set { expectedPersistenceModel = value; } }

		readonly System.Windows.Input.ICommand exportSessionsCommand;

		public System.Windows.Input.ICommand ExportSessionsCommand { get { return exportSessionsCommand; } }

		readonly System.Windows.Input.ICommand openSessionsCommand;
		public System.Windows.Input.ICommand OpenSessionsCommand { get { return openSessionsCommand; } }

		readonly System.Windows.Input.ICommand enableDynDnsCommand;
		public System.Windows.Input.ICommand EnableDynDnsCommand { get { return enableDynDnsCommand; } }

		readonly System.Windows.Input.ICommand disableDynDnsCommand;
		public System.Windows.Input.ICommand DisableDynDnsCommand { get { return disableDynDnsCommand; } }

		System.Collections.IList selectedSessions;
		public System.Collections.IList SelectedSessions { get { return selectedSessions; } set { selectedSessions = value; } }

		System.Windows.Visibility magnetoVisibility;
		public System.Windows.Visibility MagnetoVisibility { get { return magnetoVisibility; } set { magnetoVisibility = value; } }

		readonly System.Collections.Generic.IEnumerable<Seldevel.Persistence.ISessionSnapshot> sessions;
		public System.Collections.Generic.IEnumerable<Seldevel.Persistence.ISessionSnapshot> Sessions { get { return sessions; } }

		/// <summary>
		/// GetDefaultView returns the same view for the same source instance, so every binding to
		/// this property shares one sort, filter and current position over Sessions.
		/// </summary>
		public System.ComponentModel.ICollectionView SessionsView { get { return System.Windows.Data.CollectionViewSource.GetDefaultView(Sessions); } }

		public ActivatorContext()
		{
			// The two entries use times taken from UtcNow when the object is built. The first
			// spans the last five days, ends now and holds 4000 samples. The second spans from ten
			// days ago to one hour ago and holds 19 samples.
			var snapshots = XmlFileHelperDeviceStream.ReduceMethod(2);
			snapshots[0] = new DatabaseFactory() { PersistenceMode = Seldevel.Persistence.SessionPersistenceMode.AdHoc, TargetDescription = ImageStream.ReduceMethod(111303), TargetIP = System.Net.IPAddress.Parse(ImageStream.ReduceMethod(111322)), StartTime = DateTime.UtcNow.AddDays(-5), EndTime = DateTime.UtcNow, SampleCount = 4000, DynamicDnsMode = Seldevel.Controller.DynamicDnsMode.Auto };
			snapshots[1] = new DatabaseFactory() { PersistenceMode = Seldevel.Persistence.SessionPersistenceMode.PersistLocally, TargetDescription = ImageStream.ReduceMethod(111341), TargetIP = System.Net.IPAddress.Parse(ImageStream.ReduceMethod(111354)), StartTime = DateTime.UtcNow.AddDays(-10), EndTime = DateTime.UtcNow.AddHours(-1), SampleCount = 19, DynamicDnsMode = Seldevel.Controller.DynamicDnsMode.Off };
			sessions = snapshots;
		}

		/// <summary>
		/// Empty here. ServerProvider calls it on a thread-pool thread, so a real implementation
		/// must not touch UI objects directly.
		/// </summary>
		public void Load()
		{
		}

		public void Closing()
		{
		}
	}

	public partial class ServerProvider : System.Windows.Window, DriveContext
	{
		IxdaRex.WPF.SessionManagement.ISessionManagementViewModel viewModel;

		public ServerProvider(IxdaRex.WPF.SessionManagement.ISessionManagementViewModel viewModel)
		{
			this.viewModel = viewModel;
			Owner = (System.Windows.Window)IxdaRex.WPF.MainWindow.Instance;
			this.DataContext = viewModel;
			// The model's properties are set before InitializeComponent, so bindings see them on
			// their first evaluation.
			viewModel.ClosableParent = this;
			InitializeComponent();
			// The commands act on the list's live selection.
			viewModel.SelectedSessions = sessionsList.SelectedItems;
			Loaded += ManageSessionsWindow_Loaded;
			Unloaded += ManageSessionsWindow_Unloaded;
		}

		private void ManageSessionsWindow_Unloaded(object sender, RoutedEventArgs e)
		{
			viewModel.Closing();
		}

		private void ManageSessionsWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// Task.Run keeps the model's Load off the UI thread.
			var loadTask = Task.Run(IncreaseActivity);
			var cancellation = new CancellationTokenSource();
			// When the token is cancelled, UnregisterView runs and closes the window.
			var registration = cancellation.Token.Register(UnregisterView);
			GroupHelper.UpdateMemory(ImageStream.ReduceMethod(111395), loadTask, this, null, TimeSpan.FromSeconds(0.5), true, cancellation, false, DiskLoader.Value);
		}

		/// <summary>
		/// The bool becomes the result that ShowDialog returns. Setting DialogResult is valid only
		/// for a window shown with ShowDialog.
		/// </summary>
		public void ReduceMethod(bool dialogResult)
		{
			this.DialogResult = dialogResult;
			Close();
		}

		/// <summary>
		/// This explicit DriveContext member closes the window without setting DialogResult.
		/// </summary>
		void DriveContext.ReduceMethod()
		{
			Close();
		}

		private void IncreaseActivity()
		{
			viewModel.Load();
		}

		private void UnregisterView()
		{
			// The Dispatcher is passed along with Close at Normal priority, so the cancel callback
			// can request the close from whatever thread it runs on.
			PageSerializer.ClearTextFile(Dispatcher, Close, System.Windows.Threading.DispatcherPriority.Normal);
		}

	}
}
