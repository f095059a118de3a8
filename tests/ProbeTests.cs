using System.Linq;
using IxdaRex;
using Seldevel.PacketGenerator;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// Traces with the other probe types through the engine core, in EngineTests' namespaces.
    /// </summary>
    public class ProbeTests : System.IDisposable
    {
        readonly EngineTests network = new EngineTests();

        public void Dispose() => network.Dispose();

        [Fact]
        public void UdpTraceFindsTheSameHopsAsIcmp()
        {
            network.BuildNamespaces(farAnswersEcho: true);
            var udp = new PacketGenInfo { ID = IconTable.GeneratorName, CreateGenerator = info => new IconTable(), CreateSettings = info => new PacketGeneratorSettings() };

            var icmp = EngineTests.Trace("203.0.113.2", 2);
            var traces = EngineTests.Trace("203.0.113.2", 3, udp);

            Assert.Equal(EngineTests.Route(icmp.Last()), EngineTests.Route(traces.Last()));
            Assert.Equal(new[] { "198.51.100.2", "198.51.100.6", "203.0.113.2" }, EngineTests.Route(traces.Last()));
            Assert.All(traces.Last().HostLatencies.Values, latency => Assert.InRange(latency, 0f, 400f));
        }

        [Fact]
        public void JavascriptPacketTypeAnswersEachProbeByItsScript()
        {
            var script = "function probe(target, hop) { return hop < 3 ? { ip: '192.0.2.' + hop, latency: hop * 2 } : { ip: target, latency: 7 }; }";
            var javascript = JavascriptPacketGen.CreateInfo("probe-test-js", "script", script);

            var traces = EngineTests.Trace("192.0.2.9", 3, javascript);

            Assert.Equal(new[] { "192.0.2.1", "192.0.2.2", "192.0.2.9" }, EngineTests.Route(traces.Last()));
            Assert.Equal(7f, traces.Last().HostLatencies[3]);
        }
    }
}
