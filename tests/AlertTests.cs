using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Seldevel.Alerts;
using Seldevel.Settings.Server;
using Xunit;

namespace IxdaRex.Tests
{
    public class AlertTests
    {
        // Each trigger against (state, changed): fail-each, fail-start, pass-end, pass-each.
        static EmailSettings Mail(int port) => new EmailSettings { SmtpServer = "127.0.0.1", ServerPort = port, UseStartTls = false, ReturnAddress = "alerts@example.com" };

        [Fact]
        public void EmailReachesTheMailServer()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ixdarex-mail-" + Guid.NewGuid().ToString("N"));
            using (var receiver = new SmtpReceiver.SmtpReceiver("127.0.0.1", 0, folder))
                SmtpUtil.SendEmail(Mail(receiver.Port), "ops@example.com", "far-host Down!", "text", "<h2>html</h2>").Wait();
            var message = File.ReadAllText(Path.Combine(folder, "1.eml"));
            Assert.Contains("Subject: far-host Down!", message);
            Assert.Contains("To: ops@example.com", message);
        }

        [Fact]
        public void EmailToAClosedPortFailsWithTheReason()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var error = Assert.ThrowsAny<Exception>(() => SmtpUtil.SendEmail(Mail(port), "ops@example.com", "s", "b", null).Wait());
            Assert.IsType<SocketException>(error.GetBaseException());
        }
    
        // The store makes its tables, keeps what an alert is made of, and trims the log to the newest entries.
        [Fact]
        public void AlertStoreKeepsConfigsAndTrimsTheLog()
        {
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
            var path = Path.GetTempFileName();
            using (var connection = new DockingPaneConverter(new SqliteConnectionStringBuilder { DataSource = path }.ToString()))
            {
                connection.Open();
                var store = new PartitionStream(new ToolboxAttribute(() => connection), e => throw e);
                var bundle = new AlertComponentConfigBundle
                {
                    AlertConfig = new AlertConfig { Name = "far slow" },
                    ConditionConfig = new AlertConditionConfig { Name = "c", ConditionType = "t", ConfigData = new JObject { ["OverMS"] = 50 } },
                    ActionConfigs = { new AlertActionConfig { Name = "mail", ActionType = "a", ConfigData = new JObject(), StateTrigger = ConditionStateTrigger.WhenAlertConditionsEnd } }
                };
                store.ReduceMethod(bundle);
                store.UpdateMemory(new SessionHostAlertBinding { AlertID = bundle.AlertConfig.ID, SessionID = "s1", HostID = 2 });
                for (int i = 1; i <= 3; i++)
                    store.ReducePlugin(new AlertLogEntry { AlertID = bundle.AlertConfig.ID, AlertActionType = "a", SessionID = "s1", ActionDesc = "fired " + i, ConditionState = ConditionTriggeredState.FailChanged, Timestamp = DateTime.UtcNow }, 2);

                var all = store.SplitClient();
                Assert.Equal(new[] { bundle.ActionConfigs[0].ID }, all.AlertConfigs.Single().ActionIDs);
                Assert.Same(ConditionStateTrigger.WhenAlertConditionsEnd, all.ActionsConfigs.Single().StateTrigger);
                Assert.Equal(50, (int)all.ConditionConfigs.Single().ConfigData["OverMS"]);
                Assert.Equal("s1", all.SessionHostAlertBindings.Single().SessionID);
                Assert.Equal(new[] { "fired 2", "fired 3" }, store.IncreaseAddin().Select(e => e.ActionDesc));
            }
            SqliteConnection.ClearAllPools();
            File.Delete(path);
        }
    }
}
