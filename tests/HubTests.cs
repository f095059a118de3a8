using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The cloud hub roles of the running service, through the remote API: configuring them is
    /// refused by the build-expiry check, and with both roles off no connection is enabled.
    /// </summary>
    public class HubTests
    {
        [Fact]
        public async Task HubConfigurationIsRefusedByTheExpiryCheck()
        {
            using (var service = await EngineService.Start())
            {
                var server = service.PingServer;
                server.UseMagHubConfigUrl("sentinel://127.0.0.1:9/connect?token=t", false);
                server.UseMagHubConfigUrl("maghub://127.0.0.1:9/connect?token=t", true);

                Assert.Equal(PathScope.keywordsList, (await server.GetSentinelConnectionInfo()).ConnectionState);
                Assert.Equal(PathScope.keywordsList, (await server.GetMagnetoConnectionInfo()).ConnectionState);
                // The refusal lands in the program's log and its exception log; nothing of the links is saved in the settings.
                Func<string[]> files = () => Directory.GetFiles(service.DataFolder, "*", SearchOption.AllDirectories).Select(File.ReadAllText).ToArray();
                for (int i = 0; i < 150 && !files().Any(text => text.Contains("This build is past its expiration date.")); i++)
                    Thread.Sleep(100);
                Assert.Contains(files(), text => text.Contains("This build is past its expiration date."));
                Assert.DoesNotContain(files(), text => text.Contains("127.0.0.1:9/connect"));
            }
        }
    }
}
