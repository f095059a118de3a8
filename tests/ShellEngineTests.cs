using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using IxdaRex.WPF;
using Seldevel.Licensing;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The non-UI end of the main window's chains, against the service under Mono: the /target
    /// and protocol_url jobs through the connection the LocalService mode makes.
    /// </summary>
    public class ShellEngineTests
    {
        [Fact]
        public async Task TargetOfTheCommandLineBecomesATraceOfTheService()
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-shell-" + Guid.NewGuid().ToString("N"));
            var program = new Uri(typeof(AppArguments).Assembly.CodeBase).LocalPath;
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
                    using (var connection = await Startup.ConnectEngine(AppArguments.EngineModeValue.LocalService, null))
                    {
                        // protocol_url: a hub link goes to the hub (refused there by the build-expiry
                        // check, in the exception log), not to the licence service, which would throw
                        // on it; a licensing link to the licence service, which refuses its key.
                        Assert.Null(await Startup.OpenProtocolUrl(connection, "maghub://client:key@127.0.0.1:1/"));
                        var license = await Startup.OpenProtocolUrl(connection, "ixdarex://licensing/?licenseKey=AAAA-BBBB&customerEmail=a@example.com");
                        Assert.False(license.IsOK);
                        Assert.Equal(InvalidReason.InvalidKeyString, license.InvalidReason);

                        var ids = await Startup.CreateTraces(connection.PingServer, new[] { "127.0.0.1" });

                        var id = Assert.Single(ids);
                        Assert.Contains(id, connection.PingServer.GetRunningCollectorsIDs());
                        Assert.Equal("127.0.0.1", connection.PingServer.GetCollectorByID(id).TargetHost.IPAddress.ToString());
                    }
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

        /// <summary>
        /// A /target with the ipv4 prefix resolves to the host's IPv4 address.
        /// </summary>
        [Fact]
        public async Task AnIpv4TargetResolvesToItsIpv4Address()
        {
            Assert.Equal(System.Net.IPAddress.Loopback, await QueueLayout.LoadPackage(AddressTuple.Parse("ipv4:localhost")));
        }
    }
}
