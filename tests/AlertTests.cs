using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Seldevel.Alerts;
using Seldevel.Alerts.Actions;
using Seldevel.Alerts.Conditions;
using Seldevel.Settings.Server;
using Xunit;

namespace IxdaRex.Tests
{
    public class AlertTests
    {
        static EmailSettings Mail(int port) => new EmailSettings { SmtpServer = "127.0.0.1", ServerPort = port, UseStartTls = false, ReturnAddress = "alerts@example.com" };

        static int ClosedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static SendEmail Email(EmailSettings settings, SqliteConnection connection)
        {
            var alerts = new AlertSystem(null, new PartitionStream(new ToolboxAttribute(() => connection), e => throw e), null, null, () => settings);
            return new SendEmail { SendEmailTo = "ops@example.com", AlertSystem = alerts, Host = new AssistantDictionary(2, "far", IPAddress.Parse("203.0.113.9"), null),
                Alert = new Alert { Name = "far down", Condition = new LatencySampleCountCondition(), Actions = new List<AlertAction>() } };
        }

        // Test-fire sends at once: the error of the send, or null when the mail server took it.
        [Fact]
        public void TestFireAnswersTheSendErrorOrNull()
        {
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
            var folder = Path.Combine(Path.GetTempPath(), "ixdarex-mail-" + Guid.NewGuid().ToString("N"));
            using (var connection = new DockingPaneConverter(new SqliteConnectionStringBuilder { DataSource = ":memory:" }.ToString()))
            using (var receiver = new SmtpReceiver.SmtpReceiver("127.0.0.1", 0, folder))
            {
                connection.Open();
                var settings = Mail(receiver.Port);
                var action = Email(settings, connection);

                Assert.Null(action.PerformTestAlert());
                Assert.Contains("Subject: far Down!", File.ReadAllText(Path.Combine(folder, "1.eml")));

                settings.ServerPort = ClosedPort();
                Assert.Equal(new SocketException((int)SocketError.ConnectionRefused).Message, action.PerformTestAlert());
            }
            Directory.Delete(folder, true);
        }

        // The default HTML body shows the time graph attachment as its image; the data export is no image.
        [Fact]
        public void DefaultHtmlBodyShowsTheTimeGraphAttachment()
        {
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
            var folder = Path.Combine(Path.GetTempPath(), "ixdarex-mail-" + Guid.NewGuid().ToString("N"));
            using (var connection = new DockingPaneConverter(new SqliteConnectionStringBuilder { DataSource = ":memory:" }.ToString()))
            using (var receiver = new SmtpReceiver.SmtpReceiver("127.0.0.1", 0, folder))
            {
                connection.Open();
                Assert.Null(Email(Mail(receiver.Port), connection).PerformTestAlert());
                var html = MimeKit.MimeMessage.Load(Path.Combine(folder, "1.eml")).HtmlBody;
                Assert.Contains("<img src=\"cid:timegraph.png\" />", html);
                Assert.DoesNotContain("cid:data.pp2", html);
            }
            Directory.Delete(folder, true);
        }

        // A fired e-mail the mail server did not take is sent again after its RetrySeconds.
        [Fact]
        public void AFiredEmailIsSentAgainUntilTheMailServerTakesIt()
        {
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
            var folder = Path.Combine(Path.GetTempPath(), "ixdarex-mail-" + Guid.NewGuid().ToString("N"));
            using (var connection = new DockingPaneConverter(new SqliteConnectionStringBuilder { DataSource = ":memory:" }.ToString()))
            {
                connection.Open();
                var settings = Mail(ClosedPort());
                var action = Email(settings, connection);
                action.RetrySeconds = 1;

                action.PerformAction(ConditionState.Fail, true, null);
                System.Threading.Thread.Sleep(1500);
                Assert.False(Directory.Exists(folder));
                using (new SmtpReceiver.SmtpReceiver("127.0.0.1", settings.ServerPort, folder))
                    for (int i = 0; i < 50 && !File.Exists(Path.Combine(folder, "1.eml")); i++)
                        System.Threading.Thread.Sleep(100);
                Assert.True(File.Exists(Path.Combine(folder, "1.eml")));
            }
            Directory.Delete(folder, true);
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
