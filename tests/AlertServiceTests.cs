using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Seldevel.Alerts;
using Seldevel.Alerts.Actions;
using Seldevel.Alerts.Conditions;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Settings;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The alert system of the running service, through the remote API: an alert bound to the far
    /// host of a trace in the engine tests' namespaces fires when a blackhole route in a router's
    /// namespace stops the host answering, and again when the route is gone.
    /// </summary>
    public class AlertServiceTests
    {
        [Fact]
        public async Task AlertOnTheFarHostFiresWhenItStopsAnsweringAndWhenItAnswersAgain()
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-alerts-" + Guid.NewGuid().ToString("N"));
            var userData = Path.Combine(dataFolder, "user-data");
            var mailFolder = Path.Combine(dataFolder, "mail");
            using (var namespaces = new EngineTests())
            using (var receiver = new SmtpReceiver.SmtpReceiver("127.0.0.1", 0, mailFolder))
            {
                namespaces.BuildNamespaces(farAnswersEcho: true);

                // The mail server the e-mail settings name.
                Directory.CreateDirectory(userData);
                var settings = new SettingStorage(userData, (name, required) => null);
                settings.EnsureDefaultSettingsCreated(LicenseStatusMode.Unknown);
                var server = settings.GetServerSettings();
                server.EmailSettings.SmtpServer = "127.0.0.1";
                server.EmailSettings.ServerPort = receiver.Port;
                server.EmailSettings.UseStartTls = false;
                server.EmailSettings.ReturnAddress = "alerts@example.com";
                settings.SaveServerSettings(server);

                // The alert as the alert page stores it: one lost reply fails it; one action on
                // the start of failing, one on its end.
                var start = new AlertActionConfig { Name = "down", ActionType = new LogToFile().TypeID, StateTrigger = ConditionStateTrigger.WhenAlertConditionsStart,
                    ConfigData = new JObject { ["LogFile"] = Path.Combine(dataFolder, "down.log") } };
                var end = new AlertActionConfig { Name = "up", ActionType = new LogToFile().TypeID, StateTrigger = ConditionStateTrigger.WhenAlertConditionsEnd,
                    ConfigData = new JObject { ["LogFile"] = Path.Combine(dataFolder, "up.log") } };
                var bundle = new AlertComponentConfigBundle
                {
                    AlertConfig = new AlertConfig { Name = "far down" },
                    ConditionConfig = new AlertConditionConfig { Name = "lost", ConditionType = new LatencySampleCountCondition().TypeID,
                        ConfigData = new JObject { ["SamplesToExamine"] = 1, ["SamplesOver"] = 1, ["OverMS"] = 100 } },
                    ActionConfigs = { start, end }
                };
                SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
                using (var connection = new DockingPaneConverter(new SqliteConnectionStringBuilder { DataSource = Path.Combine(userData, "alerts.db") }.ToString()))
                {
                    connection.Open();
                    new PartitionStream(new ToolboxAttribute(() => connection), e => throw e).ReduceMethod(bundle);
                }
                SqliteConnection.ClearAllPools();

                var service = StartService(dataFolder);
                try
                {
                    using (var connection = await ServerConnection.Connect("127.0.0.1", 9636))
                    using (var alerts = new AlertSystemProxy(AlertSystem.ServiceName, connection.Transport))
                    {
                        var fired = new List<IClientAlertActionEventArgs>();
                        alerts.ClientAlertActionFired += e => { lock (fired) fired.Add(e); };

                        var id = connection.PingServer.CreateNewTrace("203.0.113.2", IPAddress.Parse("203.0.113.2"), null, null, TimeSpan.FromMilliseconds(500), null, true);
                        var collector = connection.PingServer.GetCollectorByID(id);
                        await Until(() => collector.FindHostByIP(IPAddress.Parse("203.0.113.2")) > 0);
                        int far = collector.FindHostByIP(IPAddress.Parse("203.0.113.2"));
                        alerts.AddHostToAlert(bundle.AlertConfig.ID, collector.SessionID, far);
                        await Until(() => collector.HostHasAlert(far));
                        Assert.True(collector.HostHasAlert(far));
                        Assert.Empty(alerts.GetAlertLogEntries());

                        namespaces.InNs("r2", "ip route add blackhole 203.0.113.2/32");
                        await Until(() => alerts.GetAlertLogEntries().Any());
                        namespaces.InNs("r2", "ip route del blackhole 203.0.113.2/32");
                        await Until(() => alerts.GetAlertLogEntries().Count() >= 2);
                        await Task.Delay(2000);
                        connection.PingServer.CloseCollector(id);

                        var log = alerts.GetAlertLogEntries().ToList();
                        Assert.Equal(new[] { ConditionTriggeredState.FailChanged, ConditionTriggeredState.PassChanged }, log.Select(e => e.ConditionState).ToArray());
                        Assert.Equal(new[] { start.ID, end.ID }, log.Select(e => e.AlertActionID).ToArray());
                        lock (fired)
                            Assert.Equal(new[] { "far down:False", "far down:True" }, fired.Select(e => e.AlertName + ":" + e.ConditionStatePassed));
                    }
                }
                finally
                {
                    service.Kill();
                    service.WaitForExit();
                    Directory.Delete(dataFolder, true);
                }
            }
        }

        /// <summary>
        /// Starts the service on the data folder. Other test runs on this machine start their
        /// services on the same port, so it waits until the port is free and the service started
        /// is the one listening there.
        /// </summary>
        internal static System.Diagnostics.Process StartService(string dataFolder)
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

        static async Task Until(Func<bool> condition)
        {
            for (int i = 0; i < 60 && !condition(); i++)
                await Task.Delay(500);
        }
    }
}
