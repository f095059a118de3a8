using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using IxdaRex;
using Seldevel.Controller;
using Seldevel.Model;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The service started in another process (as root, in this machine's network namespace), with
    /// a client connected through the remote API.
    /// </summary>
    sealed class EngineService : IDisposable
    {
        readonly bool ownDataFolder;
        System.Diagnostics.Process process;
        ServerConnection connection;

        EngineService(string dataFolder)
        {
            ownDataFolder = dataFolder == null;
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "ixdarex-engine-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>The service's data folder (IXDAREX_DATA).</summary>
        public string DataFolder { get; }

        public ServerConnection Connection => connection;

        public IPingServer PingServer => connection.PingServer;

        /// <summary>The host stat definitions of the service, as a client reads its statistics.</summary>
        public ActivityDictionary StatDefs { get; private set; }

        /// <summary>
        /// Starts the service on the given data folder, which stays the caller's, or on a new one
        /// deleted at the end.
        /// </summary>
        public static async Task<EngineService> Start(string dataFolder = null)
        {
            var service = new EngineService(dataFolder);
            try
            {
                service.process = StartProcess(service.DataFolder);
                service.connection = await ServerConnection.Connect("127.0.0.1", 9636);
                service.StatDefs = new ActivityDictionary(await service.PingServer.GetAllHostStatDefs());
                return service;
            }
            catch
            {
                service.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Other test runs on this machine start their services on the same port, so it waits
        /// until the port is free and the service started is the one listening there.
        /// </summary>
        static System.Diagnostics.Process StartProcess(string dataFolder)
        {
            var program = new Uri(typeof(MethodQueue).Assembly.CodeBase).LocalPath;
            var startInfo = new ProcessStartInfo("mono", $"\"{program}\" /service") { UseShellExecute = false, RedirectStandardOutput = true };
            startInfo.EnvironmentVariables["IXDAREX_DATA"] = dataFolder;
            for (var until = DateTime.UtcNow.AddMinutes(5); ; )
            {
                while (Listener(9636) != null && DateTime.UtcNow < until)
                    Thread.Sleep(500);
                var service = System.Diagnostics.Process.Start(startInfo);
                var running = new ManualResetEventSlim();
                service.OutputDataReceived += (s, e) => { if (e.Data == "The service is running.") running.Set(); };
                service.BeginOutputReadLine();
                if (running.Wait(TimeSpan.FromSeconds(60)) && Listener(9636) == "pid=" + service.Id + ",")
                    return service;
                if (!service.HasExited)
                    service.Kill();
                service.WaitForExit();
                Assert.True(DateTime.UtcNow < until, "the service's port stays taken");
            }
        }

        /// <summary>The process listening on the port, as ss names it ("pid=N,"), or null.</summary>
        static string Listener(int port)
        {
            var ss = System.Diagnostics.Process.Start(new ProcessStartInfo("ss", $"-ltnpH sport = :{port}") { UseShellExecute = false, RedirectStandardOutput = true });
            var output = ss.StandardOutput.ReadToEnd();
            ss.WaitForExit();
            var match = System.Text.RegularExpressions.Regex.Match(output, @"pid=\d+,");
            return match.Success ? match.Value : null;
        }

        /// <summary>A trace of the target every half second, not started yet.</summary>
        public ICollector Trace(string target, string configID = null)
        {
            return PingServer.GetCollectorByID(PingServer.CreateNewTrace(target, IPAddress.Parse(target), null, configID, TimeSpan.FromMilliseconds(500), null, false));
        }

        /// <summary>
        /// Adds a configuration with the given packet type to the service's settings as the
        /// settings screen does, and returns its ID.
        /// </summary>
        public string NewConfiguration(string pingTypeID)
        {
            var settings = MetaUI.MetaSettings.Deserialize(PingServer.GetSettingMetaUI(null).Settings);
            var configuration = PingServer.GetNewServerConfig();
            string id = Guid.NewGuid().ToString();
            configuration["ID"].SetValue(id);
            configuration["Engine.PingTypeID"].SetValue(pingTypeID);
            settings["Configurations"].AddChild(configuration.Root);
            PingServer.SaveMetaSettings(settings);
            return id;
        }

        /// <summary>
        /// Starts the trace if paused, waits until the target has the given number of samples,
        /// pauses, and returns the statistics of every host of the newest route once the traces
        /// under way are done.
        /// </summary>
        public IRouteHostStats TraceAndPause(ICollector collector, int samples)
        {
            if (collector.GetStatus() != CollectorStatus.Running)
                collector.Start();
            var until = DateTime.UtcNow.AddSeconds(40);
            while (DateTime.UtcNow < until && TargetSamples(collector) < samples)
                Thread.Sleep(250);
            Assert.Equal(CollectorStatus.Paused, collector.Pause());
            Thread.Sleep(1000);
            var stats = collector.GetTraceStats(DateTime.MinValue, DateTime.MaxValue, StatDefs.HidePage());
            stats.SetStatDefs(StatDefs);
            return stats;
        }

        int TargetSamples(ICollector collector)
        {
            var stats = collector.GetTraceStatsByHostIDs(new[] { collector.TargetHost.HostID }, DateTime.MinValue, DateTime.MaxValue, StatDefs.HidePage());
            stats.SetStatDefs(StatDefs);
            return StatDefs.TotalPacketCount[stats.Stats.Single()];
        }

        /// <summary>The addresses of the newest route's hops, in order, as the client reads its hosts.</summary>
        public string[] Route(ICollector collector, IRouteHostStats stats)
        {
            return collector.GetHosts(stats.RouteHosts).Select(host => host.IPAddress.ToString()).ToArray();
        }

        public void Dispose()
        {
            // The client closes first, so the service's port is free again for the next service.
            connection?.Dispose();
            if (process != null)
            {
                Thread.Sleep(500);
                process.Kill();
                process.WaitForExit();
            }
            if (ownDataFolder && Directory.Exists(DataFolder))
                Directory.Delete(DataFolder, true);
        }
    }
}
