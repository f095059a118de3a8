using System;
using System.Collections.Generic;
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
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The alert system of the running service, through the remote API: an alert bound to the far
    /// host of a trace in the engine tests' namespaces fires when a blackhole route in a router's
    /// namespace stops the host answering (an e-mail to the SMTP stand-in) and when the route is
    /// gone (a line in a file); the alert log lists both and the client is told of both.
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

                Directory.CreateDirectory(userData);
                // The alert as the alert page stores it: one lost reply fails it; an e-mail and a
                // sound (played by the clients) on the start of failing, a line on its end.
                var start = new AlertActionConfig { Name = "down", ActionType = new SendEmail().TypeID, StateTrigger = ConditionStateTrigger.WhenAlertConditionsStart,
                    ConfigData = new JObject { ["SendEmailTo"] = "ops@example.com" } };
                var sound = new AlertActionConfig { Name = "sound", ActionType = new PlaySound().TypeID, StateTrigger = ConditionStateTrigger.WhenAlertConditionsStart,
                    ConfigData = new JObject { ["SoundFile"] = "down.wav" } };
                var end = new AlertActionConfig { Name = "up", ActionType = new LogToFile().TypeID, StateTrigger = ConditionStateTrigger.WhenAlertConditionsEnd,
                    ConfigData = new JObject { ["LogFile"] = Path.Combine(dataFolder, "up.log") } };
                var bundle = new AlertComponentConfigBundle
                {
                    AlertConfig = new AlertConfig { Name = "far down" },
                    ConditionConfig = new AlertConditionConfig { Name = "lost", ConditionType = new LatencySampleCountCondition().TypeID,
                        ConfigData = new JObject { ["SamplesToExamine"] = 1, ["SamplesOver"] = 1, ["OverMS"] = 100 } },
                    ActionConfigs = { start, sound, end }
                };
                SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
                using (var connection = new DockingPaneConverter(new SqliteConnectionStringBuilder { DataSource = Path.Combine(userData, "alerts.db") }.ToString()))
                {
                    connection.Open();
                    new PartitionStream(new ToolboxAttribute(() => connection), e => throw e).ReduceMethod(bundle);
                }
                SqliteConnection.ClearAllPools();

                try
                {
                    using (var service = await EngineService.Start(dataFolder))
                    using (var alerts = new AlertSystemProxy(AlertSystem.ServiceName, service.Connection.Transport))
                    {
                        var connection = service.Connection;
                        // The mail server, set as the settings screen sets it.
                        var settings = MetaUI.MetaSettings.Deserialize(connection.PingServer.GetSettingMetaUI(null).Settings);
                        settings["EmailSettings.SmtpServer"].Value = "127.0.0.1";
                        settings["EmailSettings.ServerPort"].Value = receiver.Port;
                        settings["EmailSettings.UseStartTls"].Value = false;
                        settings["EmailSettings.ReturnAddress"].Value = "alerts@example.com";
                        connection.PingServer.SaveMetaSettings(settings);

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
                        await Until(() => alerts.GetAlertLogEntries().Count() >= 3);
                        await Task.Delay(2000);
                        connection.PingServer.CloseCollector(id);

                        var log = alerts.GetAlertLogEntries().ToList();
                        Assert.Equal(new[] { ConditionTriggeredState.FailChanged, ConditionTriggeredState.FailChanged, ConditionTriggeredState.PassChanged }, log.Select(e => e.ConditionState).ToArray());
                        Assert.Equal(new[] { start.ID, sound.ID, end.ID }, log.Select(e => e.AlertActionID).ToArray());
                        lock (fired)
                        {
                            Assert.Equal(new[] { "far down:False", "far down:False", "far down:True" }, fired.Select(e => e.AlertName + ":" + e.ConditionStatePassed));
                            // The client is told of the sound with its file, as the main window plays it.
                            Assert.Equal("down.wav", Seldevel.Settings.SettingsBase.Deserialize<PlaySound>(fired.Single(e => e.AlertActionType == sound.ActionType).SerializedAlertAction).SoundFile);
                        }

                        // The e-mail of the start, its templates rendered for the far host.
                        await Until(() => File.Exists(Path.Combine(mailFolder, "1.eml")));
                        var mail = File.ReadAllText(Path.Combine(mailFolder, "1.eml"));
                        // The host's name is its reverse lookup, or the code's hidden fallback name once that fails.
                        Assert.Matches(@"Subject: \S+ Down!", mail);
                        Assert.Contains("To: ops@example.com", mail);
                        Assert.Matches("Alert \"far down\" fired for (\\S+ \\()?203\\.0\\.113\\.2", mail);
                        Assert.Contains("filename=data.pp2", mail);
                        Assert.Contains("filename=timegraph.png", mail);
                        Assert.Single(Directory.GetFiles(mailFolder));
                        Assert.Contains("PassChanged", File.ReadAllText(Path.Combine(dataFolder, "up.log")));
                    }
                }
                finally
                {
                    Directory.Delete(dataFolder, true);
                }
            }
        }

        internal static async Task Until(Func<bool> condition)
        {
            for (int i = 0; i < 60 && !condition(); i++)
                await Task.Delay(500);
        }
    }
}
