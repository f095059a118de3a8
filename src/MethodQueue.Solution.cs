using System;
using System.IO;

using Remoting;

using Seldevel.Settings;

namespace IxdaRex
{
    /// <summary>
    /// The engine as BuildSolution builds it and ClearTemplate takes it down.
    /// </summary>
    public partial class MethodQueue
    {
        /// <summary>The server transport the engine's services register with; null when the engine serves this process only.</summary>
        public static IServerTransport Transport { get; set; }

        /// <summary>
        /// Builds the engine, in order: the settings storage, the licence service, the default
        /// settings, the engine with its persistence, the alert system, the screen service and,
        /// when its settings enable it, the web server. Each part registers with Transport.
        /// </summary>
        public void BuildSolution(BitmapQueue cleanupService, bool isService, out DeviceService licenseService)
        {
            ExceptionHandler = cleanupService;
            var dataFolder = PackageManager.ProductInfo.AppDataFolder;

            var settings = new SettingStorage(dataFolder, ReadResourceFile);

            var license = new DeviceService(new AssemblyAttribute(dataFolder), Transport);
            license.ExceptionLog += cleanupService.TestDirectory;
            license.PromptForLicense += l => Logger.Info($"Licence needed: {l.EffectiveMode}");
            cleanupService.LicenseDebugInfoGetter = () => license.GetDebugInfo();
            AddToSolution(license.Dispose);
            licenseService = license;

            settings.GetLastEffectiveMode = () => license.EffectiveMode;
            settings.EnsureDefaultSettingsCreated(license.EffectiveMode);

            // The engine with its persistence. The session database stays closed (its tables are
            // hidden SQL), so traces run unstored.
            var database = new AspectFactory(null);
            var pingServer = new QueueEventArgs(PackageManager.ProductInfo, Transport, settings, database, () => System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.AboveNormal);
            pingServer.EffectiveMode = () => license.EffectiveMode;
            pingServer.GetCurrentLicense = () => (Seldevel.Licensing.License)license.GetCurrent();
            pingServer.TestProcess += cleanupService.TestDirectory;
            pingServer.FormatAssembly += cleanupService.TestDirectory;
            pingServer.SetExceptionBundleSystemStates = bundle => cleanupService.GenerateFile(bundle, false);
            // The discovery scan an agent runs when the hub asks it for its local network's devices
            // (LndRequestMessage): ICMP echo for the subnet sweep, ARP from the neighbour table, host
            // names by the program's resolver.
            pingServer.PublishTreeNode(() => new ToolbarTable(() => new SubnetPinger(), () => new IconTree(), () => Addin.Resolver));
            // The hub bridge: with both hub roles off it makes no connection.
            pingServer.SaveAction();
            AddToSolution(pingServer.Dispose);
            AddToSolution(database.Dispose);

            // The alert system, fed each finished trace. Its store is PartitionStream over a database
            // file of its own, as the session database that would hold it stays closed.
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
            var alertDatabase = new DockingPaneConverter(new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder { DataSource = Path.Combine(dataFolder, "alerts.db") }.ToString());
            alertDatabase.Open();
            AddToSolution(alertDatabase.Dispose);
            var alerts = new Seldevel.Alerts.AlertSystem(Transport, new PartitionStream(new ToolboxAttribute(() => alertDatabase), cleanupService.TestDirectory), pingServer, license, () => settings.GetServerSettings().EmailSettings);
            pingServer.EditEditor += alerts.OnTraceComplete;
            AddToSolution(alerts.Dispose);

            // The screen service: its pages are read from the folder screens beside the program, and
            // their scripts reach the alert system, the engine and, for each request, a new alert
            // to fill.
            var pages = new ConnectionSettings();
            pages.AddOptions(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "screens"));
            var screens = new ScreenService.ScreenServer(pages, Transport);
            screens.ScriptAddins.Add("AlertSystem", alerts);
            screens.ScriptAddins.Add("PingServer", pingServer);
            screens.ScriptAddinSetters.Add("NewAlertBundles", () => new System.Collections.Generic.List<Seldevel.Alerts.AlertComponentConfigBundle>
            {
                new Seldevel.Alerts.AlertComponentConfigBundle { AlertConfig = new Seldevel.Alerts.AlertConfig(), ConditionConfig = new Seldevel.Alerts.AlertConditionConfig(), ActionConfigs = { new Seldevel.Alerts.AlertActionConfig() } }
            });
            AddToSolution(screens.Dispose);

            // The engine's own services as one connection (the web interface's, and a UI's with the engine in its process).
            Connection = new Seldevel.Controller.ServerConnection(pingServer, license) { AlertSystem = alerts, ScreenService = screens };

            // The web server, when its settings enable it: it serves wwwroot beside the program, draws
            // its graphs on System.Drawing canvases, and takes saved settings (its login) as they come.
            if (settings.GetServerSettings().WebServerSettings.ServerEnabled)
            {
                WebServerHost.Start(Connection, settings, size => new NGraphics.SystemDrawingImageCanvas(size), AppDomain.CurrentDomain.BaseDirectory, cleanupService.TestDirectory);
                pingServer.SettingsChangedEvent += args => WebServerHost.UpdateSettings(settings.GetServerSettings().WebServerSettings);
                AddToSolution(WebServerHost.Stop);
            }
        }

        /// <summary>
        /// Reads a resource the program carries (embedded in the executable) as text; a missing one
        /// gives null, or an error when required.
        /// </summary>
        internal static string ReadResourceFile(string name, bool required)
        {
            using (var stream = typeof(MethodQueue).Assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                {
                    if (required)
                        throw new FileNotFoundException("The program carries no resource " + name, name);
                    return null;
                }
                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }
    }
}
