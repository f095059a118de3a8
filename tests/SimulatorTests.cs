using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using IxdaRex;
using Newtonsoft.Json.Linq;
using RouteSimulator;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The simulator packet type through the running service, answered by the simulation
    /// service's stand-in that overrides.json beside the program names.
    /// </summary>
    public class SimulatorTests : IDisposable
    {
        readonly string routeFile = Path.GetTempFileName();
        readonly string overrides = Path.Combine(Path.GetDirectoryName(new Uri(typeof(MethodQueue).Assembly.CodeBase).LocalPath), FileService.FileName);

        public void Dispose()
        {
            File.Delete(overrides);
            File.Delete(routeFile);
        }

        [Fact]
        public async Task SimulatorTraceShowsTheRouteFilesHops()
        {
            File.WriteAllLines(routeFile, new[] { "127.0.0.2 20", "*", "127.0.0.3 40" });
            using (var simulation = new SimulationService(routeFile))
            {
                File.WriteAllText(overrides, new JObject { ["ServerUrl"] = simulation.Url }.ToString());
                using (var service = await EngineService.Start())
                {
                    var trace = service.Trace("127.0.0.4", service.NewConfiguration(DeploymentType.keywordsList));

                    var stats = service.TraceAndPause(trace, 3);

                    // The hop that does not answer stands in the route as the empty host.
                    Assert.Equal(new[] { "127.0.0.2", IPAddress.None.ToString(), "127.0.0.3", "127.0.0.4" }, service.Route(trace, stats));
                    var hosts = trace.GetHosts(stats.RouteHosts);
                    float Latency(int hop) => service.StatDefs.Average[stats.Stats.Single(stat => stat.HostID == hosts[hop].HostID)];
                    Assert.InRange(Latency(0), 15f, 25f);
                    Assert.InRange(Latency(2), 35f, 45f);
                }
            }
        }
    }
}
