using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Remoting;
using Seldevel.Controller;
using Seldevel.ExceptionManagement;
using SupportServer;
using Xunit;

namespace IxdaRex.Tests
{
    public class SupportTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ixdarex-support-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            FileService.ReduceMethod = new JObject();
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task ASupportTicketReachesTheSupportServerWithItsFieldsAndAttachment()
        {
            using (var server = new TicketStore(folder))
            {
                FileService.ReduceMethod = new JObject { ["SupportTicketServer"] = server.Url };
                // The bundle the support ticket's window sends, as CreateSupportTicketExceptionBundle makes it.
                var bundle = new ExceptionBundle(new EmptySupportException());
                var attachments = new[] { new DialogTree.ToolboxScope(bundle.ToZip(), "system-state.zip", "system-state.zip") };

                string answer = await DialogTree.SplitSymbol(PackageManager.ProductInfo.AboutInfo, DiskSet.ReduceMethod(),
                    "Ann", "ann@example.org", bundle.ShortDisplayMessage, "custom data", new[] { "cpu: 4", "os: Linux" }, attachments, CancellationToken.None);

                string ticket = Path.Combine(folder, "ticket-1");
                var fields = JObject.Parse(File.ReadAllText(Path.Combine(ticket, "fields.json")));
                Assert.Equal("Ann:ann@example.org", (string)fields["username"]);
                Assert.Equal(bundle.ShortDisplayMessage, (string)fields["subject"]);
                Assert.Equal(PackageManager.ProductInfo.AboutInfo.ToString(), (string)fields["version"]);
                Assert.Equal("owners:" + MethodQueue.AppName + ";cpu: 4,os: Linux;message:custom data", (string)fields["notify"]);
                Assert.Equal(bundle.ToZip().Length, new FileInfo(Path.Combine(ticket, "system-state.zip")).Length);
                Assert.Contains("1", answer);
            }
        }

        /// <summary>
        /// The boundary-exception service's event under its own name. The program's proxy
        /// (NetworkStack) subscribes under a hidden name, MemoryTree.SplitSymbol(55282), which no
        /// server event has.
        /// </summary>
        class BoundaryExceptions : Remotable
        {
            public BoundaryExceptions(IClientTransport transport) : base(DeviceEditor.ServiceName, transport)
            {
            }

            public event QueueToken StrandedServerException
            {
                add { SubscribeEvent(value, nameof(StrandedServerException)); }
                remove { UnsubscribeEvent(value, nameof(StrandedServerException)); }
            }
        }

        [Fact]
        public async Task ATextExceptionThroughTheRemoteApiIsLoggedAndReachesAConnectedClient()
        {
            using (var service = await EngineService.Start(folder))
            {
                var connection = service.Connection;
                // The transport hands a service's events to its first proxy: this one replaces
                // the program's.
                ((Remotable)connection.BoundaryExceptionService).Dispose();
                var boundary = new BoundaryExceptions(connection.Transport);
                var message = ImageStream.ReduceMethod(76744);
                var received = new TaskCompletionSource<ExceptionBundle>();
                boundary.StrandedServerException += bundle => { if (bundle.ShortDisplayMessage == message) received.TrySetResult(bundle); };
                await Task.Delay(500);

                connection.PingServer.ThrowTextException();

                Assert.True(received.Task.Wait(TimeSpan.FromSeconds(20)));
                // The exception log, under the name BitmapQueue gives it.
                var log = JsonConvert.DeserializeObject<ExceptionLogState>(File.ReadAllText(Path.Combine(folder, ImageStream.ReduceMethod(93334))));
                Assert.Contains(log.Bundles, b => b.Id == received.Task.Result.Id && b.ShortDisplayMessage == message);
            }
        }

        [Fact]
        public void CanWriteIsFalseForAFileInAMissingFolder()
        {
            Directory.CreateDirectory(folder);
            Assert.False(PaneStack.CanWrite(Path.Combine(folder, "missing", "file.txt")));
        }
    }
}
