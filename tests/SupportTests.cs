using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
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
    }
}
