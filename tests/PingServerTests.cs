using System;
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
            using (var service = await EngineService.Start())
            {
                var server = service.PingServer;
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
                // The first probes pay for the JIT; the samples of the last second are the steady ones.
                await Task.Delay(1500);
                var temporals = collector.GetDataTemporals();
                Assert.InRange(collector.GetTargetHostAverageLatency(temporals.End.AddSeconds(-1), temporals.End), 0f, 1f);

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
    }
}
