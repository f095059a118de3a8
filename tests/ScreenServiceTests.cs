using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Seldevel.Alerts;
using Seldevel.Alerts.Actions;
using Seldevel.Alerts.Conditions;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The screen service and the alert system of the running service, through the remote API as a
    /// client in another process reaches them.
    /// </summary>
    public class ScreenServiceTests
    {
        /// <summary>
        /// The alert panel's first page is HTML; saving a new alert through that page's action binds
        /// it to the panel's host, and it fires when a blackhole route in a router's namespace stops
        /// the far host answering.
        /// </summary>
        [Fact]
        public async Task AlertPageSavesAnAlertThatFiresWhenItsHostStopsAnswering()
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-screens-" + Guid.NewGuid().ToString("N"));
            var logFile = Path.Combine(dataFolder, "down.log");
            using (var namespaces = new EngineTests())
            {
                namespaces.BuildNamespaces(farAnswersEcho: true);
                try
                {
                    using (var service = await EngineService.Start(dataFolder))
                    using (var alerts = new AlertSystemProxy(AlertSystem.ServiceName, service.Connection.Transport))
                    {
                        var screens = service.Connection.ScreenService;
                        var id = service.PingServer.CreateNewTrace("203.0.113.2", IPAddress.Parse("203.0.113.2"), null, null, TimeSpan.FromMilliseconds(500), null, true);
                        var collector = service.PingServer.GetCollectorByID(id);
                        await AlertServiceTests.Until(() => collector.FindHostByIP(IPAddress.Parse("203.0.113.2")) > 0);
                        int far = collector.FindHostByIP(IPAddress.Parse("203.0.113.2"));

                        // The panel's state as AlertScriptedPage sends it: the selected hosts.
                        dynamic state = new ExpandoObject();
                        state.pAlertTargets = new List<AlertTarget> { new AlertTarget { HostID = far, SessionID = collector.SessionID } };
                        var page = screens.GetPage(new ContextConverter { Page = "SidebarLanding/Alerts.html", WorkingStateData = state });
                        Assert.StartsWith("<html>", page.HTML.TrimStart());
                        Assert.Contains("id=\"conditionType\"", page.HTML);

                        int before = alerts.GetAlertConfigCount();
                        dynamic save = new ExpandoObject();
                        save.Action = "Save";
                        save.Name = "far down";
                        save.ConditionType = new LatencySampleCountCondition().TypeID;
                        save.ConditionSettings = "{\"SamplesToExamine\": 1, \"SamplesOver\": 1, \"OverMS\": 100}";
                        save.ActionType = new LogToFile().TypeID;
                        save.ActionSettings = new JObject { ["LogFile"] = logFile }.ToString();
                        save.Trigger = "1";
                        var response = screens.DoAction(new ContextConverter { Page = "SidebarLanding/Alerts.html", WorkingStateData = state, RequestParams = save });
                        int alertID = (int)JObject.Parse(response.HTML)["AlertID"];
                        Assert.Equal(before + 1, alerts.GetAlertConfigCount());
                        Assert.Equal(new[] { alertID + ":" + far }, alerts.GetAllAlertConfigsForSession(collector.SessionID).Select(a => a.AlertID + ":" + a.HostID));
                        Assert.Contains($"Alert {alertID} on host {far}", screens.GetPage(new ContextConverter { Page = "SidebarLanding/Alerts.html", WorkingStateData = state }).HTML);

                        await AlertServiceTests.Until(() => collector.HostHasAlert(far));
                        namespaces.InNs("r2", "ip route add blackhole 203.0.113.2/32");
                        await AlertServiceTests.Until(() => alerts.GetAlertLogEntries().Any());
                        service.PingServer.CloseCollector(id);

                        var entry = alerts.GetAlertLogEntries().Single();
                        Assert.Equal(alertID, entry.AlertID);
                        Assert.Equal(ConditionTriggeredState.FailChanged, entry.ConditionState);
                        Assert.Contains("FailChanged", File.ReadAllText(logFile));
                    }
                }
                finally
                {
                    Directory.Delete(dataFolder, true);
                }
            }
        }

        /// <summary>
        /// A bundle saved through the proxy reaches the service's store whole: the alert, its
        /// condition with its settings, and each action with its settings and trigger.
        /// </summary>
        [Fact]
        public async Task SaveAlertConfigsThroughTheProxyStoresTheBundle()
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-screens-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (var service = await EngineService.Start(dataFolder))
                using (var alerts = new AlertSystemProxy(AlertSystem.ServiceName, service.Connection.Transport))
                {
                    Assert.Equal(0, alerts.GetAlertConfigCount());
                    alerts.SaveAlertConfigs(new[]
                    {
                        new AlertComponentConfigBundle
                        {
                            AlertConfig = new AlertConfig { Name = "slow" },
                            ConditionConfig = new AlertConditionConfig { Name = "over", ConditionType = new LatencyOverTimeCondition().TypeID, ConfigData = new JObject { ["OverMS"] = 300 } },
                            ActionConfigs =
                            {
                                new AlertActionConfig { Name = "mail", ActionType = new SendEmail().TypeID, StateTrigger = ConditionStateTrigger.WhenAlertConditionsStart, ConfigData = new JObject { ["SendEmailTo"] = "ops@example.com" } },
                                new AlertActionConfig { Name = "file", ActionType = new LogToFile().TypeID, StateTrigger = ConditionStateTrigger.EachTimeAlertConditionsPass, ConfigData = new JObject { ["LogFile"] = "/tmp/x.log" } }
                            }
                        }
                    });
                    Assert.Equal(1, alerts.GetAlertConfigCount());
                }

                SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
                using (var connection = new DockingPaneConverter(new SqliteConnectionStringBuilder { DataSource = Path.Combine(dataFolder, "user-data", "alerts.db") }.ToString()))
                {
                    connection.Open();
                    var stored = new PartitionStream(new ToolboxAttribute(() => connection), e => throw e).SplitClient();
                    var alert = stored.AlertConfigs.Single();
                    var condition = stored.ConditionConfigs.Single();
                    Assert.Equal("slow", alert.Name);
                    Assert.Equal(condition.ID, alert.ConditionID);
                    Assert.Equal(300, (int)condition.ConfigData["OverMS"]);
                    Assert.Equal(new[] { "mail:ops@example.com:WhenAlertConditionsStart", "file:/tmp/x.log:EachTimeAlertConditionsPass" },
                        alert.ActionIDs.Select(a => stored.ActionsConfigs.Single(c => c.ID == a))
                            .Select(c => c.Name + ":" + (c.ConfigData["SendEmailTo"] ?? c.ConfigData["LogFile"]) + ":" + c.StateTrigger.Name));
                }
                SqliteConnection.ClearAllPools();
            }
            finally
            {
                Directory.Delete(dataFolder, true);
            }
        }
    }
}
