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
    /// The engine modes of the user interface and the jobs of its command line, each up to the
    /// engine call it ends in; no WPF type, so they run where the service runs.
    /// </summary>
    internal static partial class Startup
    {
        /// <summary>
        /// Auto: a user who forces the service gets LocalService, connection testing gets the
        /// engine in the process behind its own port (BuiltInRemote), anyone else BuiltIn.
        /// </summary>
        internal static AppArguments.EngineModeValue ChooseEngineMode(AppArguments.EngineModeValue mode, GeneralSettings general)
        {
            if (mode != AppArguments.EngineModeValue.Auto)
                return mode;
            if (general != null && general.ForceRunAsService)
                return AppArguments.EngineModeValue.LocalService;
            if (general != null && general.ConnectionTesting)
                return AppArguments.EngineModeValue.BuiltInRemote;
            return AppArguments.EngineModeValue.BuiltIn;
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
        /// /target: one trace a target, started at once with the default configuration. The target
        /// is read as the target box reads it (AddressTuple) and resolved unless it names an
        /// address. Returns the new collectors' IDs, for their trace windows.
        /// </summary>
        internal static async Task<string[]> CreateTraces(IPingServer pingServer, System.Collections.Generic.IEnumerable<string> targets)
        {
            var ids = new System.Collections.Generic.List<string>();
            foreach (var target in targets ?? Enumerable.Empty<string>())
            {
                var host = AddressTuple.Parse(target);
                var address = await QueueLayout.LoadPackage(host);
                ids.Add(await pingServer.CreateNewTraceAsync(target, address, host.Hostname, null, TimeSpan.Zero, null, true));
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
