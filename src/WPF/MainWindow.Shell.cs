using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Docking;
using Microsoft.Win32;
using Seldevel.Alerts;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Persistence;
using Seldevel.Settings;
using ScreenService;

namespace IxdaRex.WPF
{
    /// <summary>
    /// The main window: the menus, the dock site of the trace and summary documents, the status
    /// bar with the hub's connection states, and the program's link to the engine (Connection),
    /// made in the engine mode that the command line or the settings choose.
    /// </summary>
    public partial class MainWindow
    {
        private readonly SettingStorage _settings;
        private readonly AppArguments arguments;
        private readonly BitmapQueue cleanup;
        private readonly ObservableCollection<ClientSentinelInfo> sentinelInfos = new ObservableCollection<ClientSentinelInfo>();
        private readonly List<TraceWindow> traceWindows = new List<TraceWindow>();
        private DispatcherTimer statusTimer;
        private BookmarkDesigner offlineNotices;

        public MainWindow(SettingStorage settings, AppArguments arguments, BitmapQueue cleanup)
        {
            Instance = this;
            Settings = settings;
            _settings = settings;
            this.arguments = arguments;
            this.cleanup = cleanup;
            TargetHistoryItemList = new ReferenceList();
            bsr = new ObservableCollection<ComboBoxSentinelItem>();
            InitializeComponent();

            CommandBindings.Add(new CommandBinding(SettingsCommands.EngineSettings, (s, e) => ShowSettings(), Connected_CanExecute));
            CommandBindings.Add(new CommandBinding(SettingsCommands.DisplaySettings, (s, e) => ShowSettings(), Connected_CanExecute));
            BindTraceCommands();
            openSessionFileMenu.Click += async (s, e) =>
            {
                var dialog = new OpenFileDialog { Filter = "IxdaRex sessions (.nm2)|*.nm2" };
                if (dialog.ShowDialog(this) == true)
                    OpenTrace(await Startup.LoadSessionFile(PingServer, dialog.FileName));
            };
            openWorkspaceMenu.Click += (s, e) =>
            {
                var dialog = new OpenFileDialog { Filter = "IxdaRex workspaces (.ppws)|*.ppws" };
                if (dialog.ShowDialog(this) == true)
                    OpenWorkspaceFile(dialog.FileName);
            };
            importSettingsMenu.Click += (s, e) => ShowMigration();
            alertsManagerMenu.Click += (s, e) => ShowAlertLog();
            offlineNoticesMenu.Click += (s, e) => ShowOfflineNotices();
            connectionsMenu.Click += (s, e) => new ContextSite(new ProcessWindow.ProcessSelectorViewModel(TraceConnection), dockSite).Activate();
            updateMenu.Click += (s, e) => CheckForUpdates(true);
            donateMenu.Click += (s, e) => new StoreLoader { Owner = this }.ShowDialog();
            ConnectLicenseMenu();
            ConnectSupportMenu();
            ConnectExportMenu();
        }

        public static MainWindow Instance { get; private set; }

        /// <summary>The settings files of this machine (client, server, hub).</summary>
        public static SettingStorage Settings { get; private set; }

        public static GeneralSettings GeneralSettings => Settings?.GetClientSettings()?.General;

        /// <summary>
        /// The UI's own exception handler (the one Startup.UI made). Not the application's, which the
        /// engine replaces with its own when it runs in this process behind a port (BuiltInRemote).
        /// </summary>
        public static BitmapQueue ExceptionHandler => Instance?.cleanup ?? MethodQueue.ExceptionHandler;

        public static bool IsServiceConnected => Instance != null && Instance.ServiceIsConnected;

        public event PropertyChangedEventHandler PropertyChanged;

        public AppArguments.EngineModeValue EngineMode { get; private set; }

        public ServerConnection Connection { get; private set; }

        public IPingServer PingServer => Connection?.PingServer;

        public ILicenseService LicenseService => Connection?.LicenseService;

        public ILicense License { get; private set; }

        public IScreenService ScreenService => Connection?.ScreenService;

        public IAlertSystem AlertSystem => Connection?.AlertSystem;

        /// <summary>True when the engine is reached through a transport (every mode but BuiltIn).</summary>
        public bool IsRemoting => Connection?.Transport != null;

        public bool ServiceIsConnected => Connection?.Transport?.IsConnected ?? false;

        /// <summary>The target history the target boxes show.</summary>
        public ReferenceList TargetHistoryItemList { get; }

        /// <summary>The entries of the sentinel pickers: this machine, each known sentinel, and "add a new sentinel".</summary>
        public ObservableCollection<ComboBoxSentinelItem> bsr { get; }

        /// <summary>The trace window that is the active document, or null.</summary>
        private TraceWindow LoadPackage()
        {
            return traceWindows.FirstOrDefault(w => w.IsActive);
        }

        /// <summary>The summary document, whose control panel holds the summary's sentinel picker.</summary>
        public SummaryWindow PrintBitmap()
        {
            return dockSite.Windows.OfType<SummaryWindow>().FirstOrDefault();
        }

        /// <summary>Settings were saved elsewhere (the migration): read them again.</summary>
        public void EditEditor()
        {
            _settings.Reload();
            OnPropertyChanged(nameof(GeneralSettings));
        }

        /// <summary>A sentinel picker opens: the list is asked of the engine again.</summary>
        public void EnableBuilder()
        {
            TestProcess();
        }

        /// <summary>Before the program restarts with a new licence: the user's options are saved.</summary>
        public void TestDirectory()
        {
            MethodQueue.EphemeralSettings.UncheckGroup();
        }

        public void ShowSessionBrowser()
        {
            OpenSessionBrowser();
        }

        /// <summary>Rebuilds the sentinel pickers' entries from the known sentinels.</summary>
        private void FormatPartition()
        {
            bsr.Clear();
            bsr.Add(new ComboBoxSentinelItem());
            foreach (var sentinel in sentinelInfos)
                bsr.Add(new ComboBoxSentinelItem { SentinelInfo = sentinel });
            bsr.Add(new ComboBoxSentinelItem { Purpose = ComboBoxSentinelItem.ComboBoxItemPurpose.AddANewSentinel });
        }

        private void UncheckControl(object sender, Exception ex)
        {
            ExceptionHandler.TestDirectory(ex);
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            await AddOptions();
            if (Connection != null)
                await RunCommandLineJobs();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            SearchSelection();
        }

        /// <summary>
        /// Connects to the engine in the chosen mode, takes its licence and starts the status
        /// updates. A failed connection is shown in the error panel.
        /// </summary>
        private async Task AddOptions()
        {
            try
            {
                EngineMode = Startup.ChooseEngineMode(arguments.EngineMode, GeneralSettings);
                engineModeText.Text = EngineMode.ToString();
                Connection = await Startup.ConnectEngine(EngineMode, cleanup);
                if (Connection.Transport != null)
                    Connection.Transport.ConnectionChangedEvent += (transport, state) =>
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OnPropertyChanged(nameof(ServiceIsConnected))));
                ConnectAlertSystem();
                LicenseService.LicenseApplied += OnLicenseApplied;
                OnLicenseApplied(LicenseService.GetCurrent());
                OnPropertyChanged(nameof(Connection));

                statusTimer = new DispatcherTimer(TimeSpan.FromSeconds(10), DispatcherPriority.Background, (s, a) => UpdateServerStatus(null), Dispatcher);
                UpdateServerStatus(null);
                TestProcess();
                PingServer.SentinelOfflineNotification += args => Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal, new Action(() => ShowOfflineNotices().UncheckGroup(args)));
                CheckForUpdates(false);
                ShowWelcome();
                OfferMigration();
            }
            catch (Exception ex)
            {
                licenseErrorText.Text = ex.Message;
                licenseErrorPanel.Visibility = Visibility.Visible;
                ExceptionHandler.TestDirectory(ex);
            }
        }

        /// <summary>Leaves the engine: the status updates stop and the connection is closed.</summary>
        private void SearchSelection()
        {
            statusTimer?.Stop();
            statusTimer = null;
            if (LicenseService != null)
                LicenseService.LicenseApplied -= OnLicenseApplied;
            Connection?.Dispose();
            Connection = null;
        }

        /// <summary>Clears what came from the engine: the status headers and the sentinel list.</summary>
        private void CleanFile()
        {
            nodeDisposed.Header = "Magneto";
            propStoreToken.Header = "Sentinel";
            sentinelInfos.Clear();
            FormatPartition();
        }

        private void OnLicenseApplied(ILicense license)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OnLicenseApplied(license)));
                return;
            }
            License = license;
            // A rejected licence is shown with its reason until a check passes.
            if (license != null && license.EffectiveMode == LicenseStatusMode.Rejected)
            {
                licenseErrorText.Text = license.InvalidReason.ToString();
                licenseErrorPanel.Visibility = Visibility.Visible;
            }
            OnPropertyChanged(nameof(License));
        }

        /// <summary>
        /// The jobs of the command line, in order: the session file, the workspace, the traces,
        /// the link.
        /// </summary>
        private async Task RunCommandLineJobs()
        {
            try
            {
                if (arguments.LoadPP2File != null)
                    OpenTrace(await Startup.LoadSessionFile(PingServer, arguments.LoadPP2File));
                if (arguments.LoadPPWSFile != null)
                    OpenWorkspaceFile(arguments.LoadPPWSFile);
                foreach (var collectorID in await Startup.CreateTraces(PingServer, arguments.TraceTargets))
                    OpenTrace(collectorID);
                if (!string.IsNullOrEmpty(arguments.IxdaRexProtocolUrl))
                {
                    var license = await Startup.OpenProtocolUrl(Connection, arguments.IxdaRexProtocolUrl);
                    if (license != null)
                        LicenseService.ApplyLicense(license.ID, license.EffectiveMode);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.TestDirectory(ex);
            }
        }

        private void SaveTrace_Click(object sender, RoutedEventArgs e)
        {
            SaveTrace(false);
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SessionBrowser_Click(object sender, RoutedEventArgs e)
        {
            ShowSessionBrowser();
        }

        private void RevalidateLicense_Click(object sender, RoutedEventArgs e)
        {
            RevalidateLicense();
        }

        private void Connected_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Connection != null;
        }

        /// <summary>The process selector's choice: a trace to the remote end of a connection of this machine.</summary>
        private async void TraceConnection(System.Net.IPAddress address)
        {
            try
            {
                foreach (var collectorID in await Startup.CreateTraces(PingServer, new[] { address.ToString() }))
                    OpenTrace(collectorID);
            }
            catch (Exception ex)
            {
                ExceptionHandler.TestDirectory(ex);
            }
        }

        /// <summary>The window of the sentinels' offline notices, opened on the first notice.</summary>
        private BookmarkDesigner ShowOfflineNotices()
        {
            if (offlineNotices == null)
            {
                offlineNotices = new BookmarkDesigner();
                offlineNotices.Closed += (s, e) => offlineNotices = null;
                offlineNotices.Show();
            }
            return offlineNotices;
        }

        // The screens of other parts, each opened from a part of its own so that the main window
        // builds while one of them does not.

        /// <summary>The trace commands of the menus, on the active trace (MainWindow.Commands.cs).</summary>
        partial void BindTraceCommands();

        /// <summary>Opens the trace window of a collector.</summary>
        partial void OpenTrace(string collectorID);

        /// <summary>Opens the windows of a squad's sessions.</summary>
        partial void OpenSquad(ISquad squad);

        /// <summary>Opens the session browser.</summary>
        partial void OpenSessionBrowser();

        /// <summary>Opens a workspace file (MainWindow.Workspace.cs).</summary>
        partial void OpenWorkspaceFile(string path);

        /// <summary>The settings window (MainWindow.Settings.cs).</summary>
        partial void ShowSettings();

        /// <summary>The migration of the earlier version's settings, on demand and once at start (MainWindow.Migration.cs).</summary>
        partial void ShowMigration();

        partial void OfferMigration();

        /// <summary>The alert log, and the alert system's proxy (MainWindow.Alerts.cs).</summary>
        partial void ShowAlertLog();

        partial void ConnectAlertSystem();

        /// <summary>The licence pages of the Help menu, and the welcome page at start (MainWindow.License.cs).</summary>
        partial void ConnectLicenseMenu();

        partial void ShowWelcome();

        /// <summary>The export as text of the File menu (MainWindow.Export.cs).</summary>
        partial void ConnectExportMenu();

        /// <summary>The support ticket of the Help menu (MainWindow.Support.cs).</summary>
        partial void ConnectSupportMenu();

        /// <summary>The update check, at start and on demand (MainWindow.Updates.cs).</summary>
        partial void CheckForUpdates(bool userInitiated);
    }
}
