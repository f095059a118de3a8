using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The PingServer of the running service, through the remote API: a trace to 127.0.0.1.
    /// </summary>
    public class PingServerTests
    {
        [Fact]
        public async Task TraceToLoopbackThroughTheRemoteApi()
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-pingserver-" + Guid.NewGuid().ToString("N"));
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
                        Assert.False(string.IsNullOrEmpty(server.GetServerVersion()));
                        Assert.False(string.IsNullOrEmpty(server.GetDefaultConfigID()));

                        var id = server.CreateNewTrace("127.0.0.1", IPAddress.Parse("127.0.0.1"), null, null, TimeSpan.FromMilliseconds(200), null, true);
                        Assert.Contains(id, server.GetRunningCollectorsIDs());
                        var collector = server.GetCollectorByID(id);

                        // The target answers in under a millisecond.
                        float latency = float.NaN;
                        for (int i = 0; i < 50 && float.IsNaN(latency); i++)
                        {
                            await Task.Delay(200);
                            latency = collector.GetTargetHostAverageLatency(DateTime.MinValue, DateTime.MaxValue);
                        }
                        Assert.InRange(latency, 0f, 1f);

                        // Paused, it sends no more probes: its samples stop growing.
                        Assert.Equal(CollectorStatus.Paused, collector.Pause());
                        await Task.Delay(600);
                        var end = collector.GetDataTemporals().End;
                        await Task.Delay(1000);
                        Assert.Equal(end, collector.GetDataTemporals().End);

                        server.CloseCollector(id);
                        Assert.DoesNotContain(id, server.GetRunningCollectorsIDs());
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
    }
}
