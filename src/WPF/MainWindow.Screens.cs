using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;

namespace IxdaRex.WPF
{
    /// <summary>
    /// The main window's way to the other screens: the settings commands, the menu items, and the
    /// start-up steps after the engine is connected. A part of its own, so the main window builds
    /// while a screen it opens does not.
    /// </summary>
    public partial class MainWindow
    {
        private BookmarkDesigner offlineNotices;

        partial void ConnectScreens()
        {
            CommandBindings.Add(new CommandBinding(SettingsCommands.EngineSettings, (s, e) => ShowSettings(), Connected_CanExecute));
            CommandBindings.Add(new CommandBinding(SettingsCommands.DisplaySettings, (s, e) => ShowSettings(), Connected_CanExecute));

            openSessionFileMenu.Click += async (s, e) =>
            {
                var dialog = new OpenFileDialog { Filter = "IxdaRex sessions (.nm2)|*.nm2" };
                if (dialog.ShowDialog(this) == true)
                    OpenTrace(await Startup.LoadSessionFile(PingServer, dialog.FileName));
            };
            openWorkspaceMenu.Click += async (s, e) =>
            {
                var dialog = new OpenFileDialog { Filter = "IxdaRex workspaces (.ppws)|*.ppws" };
                if (dialog.ShowDialog(this) == true)
                    await EnablePage(dialog.FileName, true);
            };
            importSettingsMenu.Click += (s, e) => ImageSite.ClearOutline();
            alertsManagerMenu.Click += (s, e) => new StubCollection(new DeploymentScope(AlertSystem, PingServer)) { Owner = this }.Show();
            offlineNoticesMenu.Click += (s, e) => ShowOfflineNotices();
            updateMenu.Click += (s, e) => AddinTable.ReduceMethod(MethodQueue.EphemeralSettings, License, true);
            donateMenu.Click += (s, e) => new StoreLoader { Owner = this }.ShowDialog();
        }

        /// <summary>
        /// After the engine is connected: the sentinels' offline notices are shown as they come,
        /// the update check runs, and the migration of the earlier version's settings is offered
        /// once.
        /// </summary>
        partial void OnConnected()
        {
            PingServer.SentinelOfflineNotification += args => Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal, new Action(() => ShowOfflineNotices().UncheckGroup(args)));
            AddinTable.ReduceMethod(MethodQueue.EphemeralSettings, License, false);
            _ = ImageSite.LoadPackage();
        }

        private void Connected_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Connection != null;
        }

        private void ShowSettings()
        {
            new ConnectionTree(Connection, Settings) { Owner = this }.ShowDialog();
            EditEditor();
        }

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
    }
}
