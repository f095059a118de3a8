using Seldevel.Licensing;

namespace IxdaRex.WPF
{
    /// <summary>The main window's licence pages (the Help menu) and the welcome page at start.</summary>
    public partial class MainWindow
    {
        partial void ConnectLicenseMenu()
        {
            licenseMenu.Click += (s, e) => ShowLicense();
            licenseKeyMenu.Click += (s, e) => new ToolbarService(Connection).Show();
            storeMenu.Click += (s, e) => new AspectToken(Connection).Show();
            supporterMenu.Click += (s, e) => new ActionCollection(Connection, false).Show();
            legacyLicenseMenu.Click += (s, e) => new FormSet(Connection).Show();
            featuresMenu.Click += (s, e) => new FunctionInfo(Connection).Show();
            welcomeMenu.Click += (s, e) => new AddinSettings(Connection, false).Show();
        }

        /// <summary>A licensed program shows its licence; any other the unregistered page.</summary>
        private void ShowLicense()
        {
            switch (License?.EffectiveMode)
            {
                case LicenseStatusMode.Standard:
                case LicenseStatusMode.Professional:
                case LicenseStatusMode.Normal:
                    new GroupEditor(Connection).Show();
                    break;
                default:
                    new ConnectionContext(Connection).Show();
                    break;
            }
        }

        /// <summary>The welcome page, with its countdown as the settings and the licence mode set it.</summary>
        partial void ShowWelcome()
        {
            new AddinSettings(Connection, true).Show();
        }
    }
}
