using System;
using System.Diagnostics;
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
            var dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-hub-" + Guid.NewGuid().ToString("N"));
            var program = new Uri(typeof(MethodQueue).Assembly.CodeBase).LocalPath;
            var start = new ProcessStartInfo("mono", $"\"{program}\" /service") { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["IXDAREX_DATA"] = dataFolder;
            using (var service = System.Diagnostics.Process.Start(start))
            {
                var running = new ManualResetEventSlim();
                service.OutputDataReceived += (s, e) => { if (e.Data == "The service is running.") running.Set(); };
                service.BeginOutputReadLine();
                try
                {
                    Assert.True(running.Wait(TimeSpan.FromSeconds(60)));
                    using (var connection = await ServerConnection.Connect("127.0.0.1", 9636))
                    {
                        var server = connection.PingServer;
                        server.UseMagHubConfigUrl("sentinel://127.0.0.1:9/connect?token=t", false);
                        server.UseMagHubConfigUrl("maghub://127.0.0.1:9/connect?token=t", true);

                        Assert.Equal(PathScope.keywordsList, (await server.GetSentinelConnectionInfo()).ConnectionState);
                        Assert.Equal(PathScope.keywordsList, (await server.GetMagnetoConnectionInfo()).ConnectionState);
                    }
                    // The refusal lands in the program's log and its exception log; nothing of the links is saved in the settings.
                    Func<string[]> files = () => Directory.GetFiles(dataFolder, "*", SearchOption.AllDirectories).Select(File.ReadAllText).ToArray();
                    for (int i = 0; i < 150 && !files().Any(text => text.Contains("This build is past its expiration date.")); i++)
                        Thread.Sleep(100);
                    Assert.Contains(files(), text => text.Contains("This build is past its expiration date."));
                    Assert.DoesNotContain(files(), text => text.Contains("127.0.0.1:9/connect"));
                }
                finally
                {
                    service.Kill();
                    service.WaitForExit();
                    if (Directory.Exists(dataFolder))
                        Directory.Delete(dataFolder, true);
                }
            }
        }
    }
}
