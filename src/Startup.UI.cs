using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

using IxdaRex.WPF;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Settings;

namespace IxdaRex
{
    /// <summary>
    /// The user interface: the WPF application and its main window, with the engine in the mode
    /// the command line or the settings ask for. Only RunApplication names WPF types; the engine
    /// modes and the command-line jobs below it are plain code the main window calls.
    /// </summary>
    internal static partial class Startup
    {
        static partial void RunUserInterface(AppArguments arguments, ref int exitCode)
        {
            exitCode = RunApplication(arguments);
        }

        /// <summary>
        /// Creates the WPF application before anything subscribes to it, then the application
        /// object, the cleanup service and the main window, and runs the window's loop. On exit the
        /// connection and the engine are taken down.
        /// </summary>
        private static int RunApplication(AppArguments arguments)
        {
            MethodQueue.AppArguments = arguments;
            var application = new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnMainWindowClose };
            var app = new MethodQueue();

            var cleanup = new BitmapQueue();
            cleanup.OrderIcon(MethodQueue.Logger);
            cleanup.SearchSelection(MethodQueue.Logger);
            cleanup.AddOptions(MethodQueue.Logger);
            MethodQueue.ExceptionHandler = cleanup;

            var settings = new SettingStorage(PackageManager.ProductInfo.AppDataFolder, MethodQueue.ReadResourceFile);
            var window = new MainWindow(settings, arguments, cleanup);
            application.Activated += (s, e) => MethodQueue.ApplicationIsActivated = true;
            application.Deactivated += (s, e) => MethodQueue.ApplicationIsActivated = false;
            application.Exit += (s, e) =>
            {
                window.Connection?.Dispose();
                app.ClearTemplate();
                cleanup.UnregisterView();
            };
            return application.Run(window);
        }

        /// <summary>
        /// The connection to the engine for a mode. BuiltIn builds the engine in this process with
        /// no transport; BuiltInRemote hosts it behind 127.0.0.1:9637 and connects to it as a
        /// client; LocalService and Client connect to the service on 127.0.0.1:9636.
        /// </summary>
        internal static async Task<ServerConnection> ConnectEngine(AppArguments.EngineModeValue mode, BitmapQueue cleanup)
        {
            switch (mode)
            {
                case AppArguments.EngineModeValue.BuiltIn:
                    MethodQueue.Transport = null;
                    MethodQueue.Current.UncheckGroup(cleanup);
                    MethodQueue.Current.BuildSolution(cleanup, false, out DeviceService license);
                    return MethodQueue.Connection;
                case AppArguments.EngineModeValue.BuiltInRemote:
                    new StoreStream(false).SplitClient();
                    return await ServerConnection.Connect(IPAddress.Loopback.ToString(), StoreStream._portNumberForWPFApp);
                default:
                    return await ServerConnection.Connect(IPAddress.Loopback.ToString(), StoreStream._portNumber);
            }
        }

        /// <summary>
        /// /target: one trace a target, started at once with the default configuration. A target
        /// that is an address is traced as that address; any other is resolved first. Returns the
        /// new collectors' IDs, for their trace windows.
        /// </summary>
        internal static async Task<string[]> CreateTraces(IPingServer pingServer, System.Collections.Generic.IEnumerable<string> targets)
        {
            var ids = new System.Collections.Generic.List<string>();
            foreach (var target in targets ?? Enumerable.Empty<string>())
            {
                if (!IPAddress.TryParse(target, out IPAddress address))
                    address = (await Dns.GetHostAddressesAsync(target)).First();
                ids.Add(await pingServer.CreateNewTraceAsync(target, address, target, null, TimeSpan.Zero, null, true));
            }
            return ids.ToArray();
        }

        /// <summary>
        /// A .nm2 argument: the session file is loaded into the engine as a stored session named
        /// after the file. Returns the loaded collector's ID.
        /// </summary>
        internal static Task<string> LoadSessionFile(IPingServer pingServer, string path)
        {
            var progress = pingServer.CreateProgressInfo();
            return pingServer.LoadPP2(File.ReadAllBytes(path), progress.LoaderID, -1, true, null, Path.GetFileNameWithoutExtension(path));
        }

        /// <summary>
        /// protocol_url: a licensing link (host "licensing") goes to the licence service, any other
        /// link is the hub's configuration link. Returns the licence a licensing link validated.
        /// </summary>
        internal static async Task<ILicense> OpenProtocolUrl(ServerConnection connection, string url)
        {
            var uri = new Uri(url);
            if (uri.Host.Equals("licensing", StringComparison.OrdinalIgnoreCase))
                return await connection.LicenseService.HandlePowerUpUrl(uri);
            connection.PingServer.UseMagHubConfigUrl(url, false);
            return null;
        }
    }
}
