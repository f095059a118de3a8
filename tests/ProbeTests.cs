using System.Linq;
using IxdaRex;
using Seldevel.PacketGenerator;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// A scripted packet type through the engine core (UDP traces through the service: EngineTests).
    /// </summary>
    public class ProbeTests : System.IDisposable
    {
        readonly EngineTests network = new EngineTests();

        public void Dispose() => network.Dispose();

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
