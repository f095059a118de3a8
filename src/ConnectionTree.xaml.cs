using Seldevel.Controller;
using Seldevel.Settings;
using Seldevel.ViewModel;

namespace IxdaRex
{
    /// <summary>
    /// Interaction logic for ConnectionTree.xaml
    /// </summary>
    public partial class ConnectionTree
    {
        private SettingsViewModel viewModel;
        public ConnectionTree(ServerConnection server, SettingStorage localMCFile)
        {
            InitializeComponent();
            // The license is passed as a delegate, so the view model reads server.License each
            // time it is needed rather than holding one captured value.
            viewModel = new SettingsViewModel(() => server.License, server.PingServer, localMCFile);

            // Settings must be loaded before ReloadTree, which reads the configurations and the
            // flags straight from them.
            viewModel.Load();
            ReloadTree();
        }
    }
}
