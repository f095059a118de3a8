using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using IxdaRex;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.PacketGenerator;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// Traces with ICMP on a raw socket (root): on loopback through the scheduler and ToolboxFactory
    /// joined the way the collector joins them, and through the remote API of the running service.
    /// The far tests build their own network namespaces:
    /// this host - 198.51.100.2 (r1) - 198.51.100.6 (r2) - 203.0.113.2 (far).
    /// </summary>
    public class EngineTests : IDisposable
    {
        class NoNames : EmulatorStack
        {
            public string ReduceMethod(IPAddress address) => null;
            public Task<string> UncheckGroup(IPAddress address) => Task.FromResult<string>(null);
            public void Dispose() { }
        }

        readonly EmulatorStack resolver = Addin.Resolver;
        readonly string prefix = "ixe" + System.Diagnostics.Process.GetCurrentProcess().Id % 10000;
        bool namespaces;
        System.IO.FileStream netnsLock;

        public EngineTests()
        {
            // Hop names would be asked of the machine's DNS server; these tests talk to no one else.
            Addin.Resolver = new NoNames();
        }

        public void Dispose()
        {
            Addin.Resolver = resolver;
            if (!namespaces) return;
            Ip("route del 203.0.113.0/24 via 198.51.100.2");
            Ip($"link del {prefix}h0");
            foreach (var n in new[] { "r1", "r2", "far" })
                Ip($"netns del {prefix}{n}");
            if (File.Exists($"/run/netns/{prefix}r3"))
                Ip($"netns del {prefix}r3");
            netnsLock.Dispose();
        }

        [System.Runtime.InteropServices.DllImport("libc")]
        static extern int flock(int fd, int operation);

        static void Ip(string args)
        {
            using (var p = System.Diagnostics.Process.Start(new ProcessStartInfo("ip", args) { UseShellExecute = false }))
                p.WaitForExit();
        }

        internal void InNs(string ns, string args) => Ip($"netns exec {prefix}{ns} {args}");

        internal void BuildNamespaces(bool farAnswersEcho)
        {
            // The addresses and the route on this host's side are machine-wide, so test runs on the
            // same machine take turns.
            netnsLock = new System.IO.FileStream("/tmp/ixdarex-engine-netns.lock", System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
            flock(netnsLock.SafeFileHandle.DangerousGetHandle().ToInt32(), 2);
            namespaces = true;
            string p = prefix;
            foreach (var n in new[] { "r1", "r2", "far" })
                Ip($"netns add {p}{n}");
            Ip($"link add {p}h0 type veth peer name {p}r1a netns {p}r1");
            InNs("r1", $"ip link add {p}r1b type veth peer name {p}r2a netns {p}r2");
            InNs("r2", $"ip link add {p}r2b type veth peer name {p}fa netns {p}far");
            Ip($"addr add 198.51.100.1/30 dev {p}h0");
            Ip($"link set {p}h0 up");
            InNs("r1", $"ip addr add 198.51.100.2/30 dev {p}r1a");
            InNs("r1", $"ip addr add 198.51.100.5/30 dev {p}r1b");
            InNs("r2", $"ip addr add 198.51.100.6/30 dev {p}r2a");
            InNs("r2", $"ip addr add 203.0.113.1/24 dev {p}r2b");
            InNs("far", $"ip addr add 203.0.113.2/24 dev {p}fa");
            InNs("r1", $"ip link set {p}r1a up");
            InNs("r1", $"ip link set {p}r1b up");
            InNs("r2", $"ip link set {p}r2a up");
            InNs("r2", $"ip link set {p}r2b up");
            InNs("far", $"ip link set {p}fa up");
            InNs("r1", "sysctl -qw net.ipv4.ip_forward=1");
            InNs("r2", "sysctl -qw net.ipv4.ip_forward=1");
            // Routers answer each probe: no rate limit on their time-exceeded replies.
            InNs("r1", "sysctl -qw net.ipv4.icmp_ratelimit=0");
            InNs("r2", "sysctl -qw net.ipv4.icmp_ratelimit=0");
            InNs("r1", "ip route add 203.0.113.0/24 via 198.51.100.6");
            InNs("r2", "ip route add 198.51.100.0/30 via 198.51.100.5");
            InNs("far", "ip route add default via 203.0.113.1");
            if (!farAnswersEcho)
                InNs("far", "sysctl -qw net.ipv4.icmp_echo_ignore_all=1");
            Ip("route add 203.0.113.0/24 via 198.51.100.2");
        }

        /// <summary>
        /// Traces the target every half second until the given number of traces completed, then
        /// pauses as the collector does and checks that no probe goes out any more.
        /// </summary>
        internal static List<MenuList> Trace(string target, int traces, PacketGenInfo generator = null)
        {
            generator = generator ?? new PacketGenInfo { ID = TemplateService.keywordsList, CreateGenerator = info => new TemplateService(), CreateSettings = info => new TreeNodeCollection() };
            if (!DiskDictionary.aib.Exists(info => info.ID == generator.ID))
                DiskDictionary.aib.Add(generator);
            var scheduler = new DiskDictionary(() => { }, null);
            var entities = new TreeNodeStream();
            var hosts = new Hosts();
            var settings = new CollectorSettings { PingTypeID = generator.ID, PacketSize = 64, Timeout = TimeSpan.FromMilliseconds(400), AllowPacketFragmentation = true };
            var status = CollectorStatus.Running;
            var errors = new List<Exception>();
            var factory = new ToolboxFactory(entities, hosts, new List<PartitionEventArgs>(), scheduler, "engine-test", () => TimeSpan.FromMilliseconds(500), () => status, () => settings, CancellationToken.None);
            factory.ReduceMethod += errors.Add;
            scheduler.RebuildMenuItem("engine-test", new DiskDictionary.DockingPaneSettings { PacketResponseCallback = factory.HidePage, EngineContextExceptionCallback = ex => { } });
            hosts.SetTargetHost(hosts.GetOrAddHost(string.Empty, IPAddress.Parse(target), string.Empty));
            try
            {
                scheduler.LoadPackage(factory.IncreaseActivity(true));
                var until = DateTime.UtcNow.AddSeconds(30);
                while (Complete(entities).Count < traces && DateTime.UtcNow < until)
                    Thread.Sleep(100);

                status = CollectorStatus.Paused;
                scheduler.BatchBuildPage("engine-test");
                Thread.Sleep(1000);
                int afterPause;
                lock (entities) afterPause = entities.SampleSets.Count;
                Thread.Sleep(1500);
                lock (entities) Assert.Equal(afterPause, entities.SampleSets.Count);
                Assert.Empty(errors);
                return Complete(entities);
            }
            finally
            {
                scheduler.CleanFile();
            }
        }

        static List<MenuList> Complete(TreeNodeStream entities)
        {
            lock (entities)
                return entities.SampleSets.QuoteLine.Where(trace => trace.IsComplete).ToList();
        }

        internal static string[] Route(MenuList trace) => trace.ReduceMethod.Hosts.Select(hop => hop.Value.IPAddress.ToString()).ToArray();

        [Fact]
        public void LoopbackIsOneHopWithSubMillisecondSamples()
        {
            var traces = Trace("127.0.0.1", 4);

            Assert.True(traces.Count >= 4);
            Assert.All(traces, trace => Assert.Equal(new[] { "127.0.0.1" }, Route(trace)));
            var latencies = traces.Skip(1).Select(trace => trace.HostLatencies[1]).OrderBy(l => l).ToList();
            Assert.InRange(latencies[latencies.Count / 2], 0f, 1f);
        }

        /// <summary>
        /// Puts a third router between r1 and r2: this host - r1 - 198.51.100.10 (r3) - r2 - far.
        /// </summary>
        void AddRouterBetweenTheRouters()
        {
            string p = prefix;
            Ip($"netns add {p}r3");
            InNs("r2", "sysctl -qw net.ipv4.conf.all.rp_filter=0");
            InNs("r2", "sysctl -qw net.ipv4.conf.default.rp_filter=0");
            InNs("r1", $"ip link add {p}r1c type veth peer name {p}r3a netns {p}r3");
            InNs("r3", $"ip link add {p}r3b type veth peer name {p}r2c netns {p}r2");
            InNs("r1", $"ip addr add 198.51.100.9/30 dev {p}r1c");
            InNs("r3", $"ip addr add 198.51.100.10/30 dev {p}r3a");
            InNs("r3", $"ip addr add 198.51.100.13/30 dev {p}r3b");
            InNs("r2", $"ip addr add 198.51.100.14/30 dev {p}r2c");
            InNs("r1", $"ip link set {p}r1c up");
            InNs("r3", $"ip link set {p}r3a up");
            InNs("r3", $"ip link set {p}r3b up");
            InNs("r2", $"ip link set {p}r2c up");
            InNs("r3", "sysctl -qw net.ipv4.ip_forward=1");
            InNs("r3", "sysctl -qw net.ipv4.icmp_ratelimit=0");
            InNs("r3", "ip route add 203.0.113.0/24 via 198.51.100.14");
            InNs("r3", "ip route add 198.51.100.0/30 via 198.51.100.9");
            InNs("r1", "ip route replace 203.0.113.0/24 via 198.51.100.10");
        }

        [Fact]
        public async Task TraceFindsTheRoutersOfAHostTwoRoutersAwayInOrder()
        {
            BuildNamespaces(farAnswersEcho: true);
            using (var service = await EngineService.Start())
            {
                var routeChanges = new ConcurrentQueue<IRouteChangeEventArgs>();
                service.PingServer.RouteChangedEvent += routeChanges.Enqueue;
                var collector = service.Trace("203.0.113.2");

                var stats = service.TraceAndPause(collector, 3);

                Assert.Equal(new[] { "198.51.100.2", "198.51.100.6", "203.0.113.2" }, service.Route(collector, stats));
                // Each hop has a sample each interval, and its statistics are those of its samples.
                foreach (var stat in stats.Stats)
                {
                    Assert.True(service.StatDefs.TotalPacketCount[stat] >= 3);
                    Assert.Equal(0, service.StatDefs.LostPacketCount[stat]);
                    var bucket = Assert.Single(collector.GetDataPointBuckets(stat.HostID, DateTime.MinValue.AddYears(1), DateTime.UtcNow.AddYears(1), TimeSpan.FromDays(3650).Ticks, false).Points);
                    Assert.Equal(bucket.LatencyCount, service.StatDefs.TotalPacketCount[stat]);
                    Assert.InRange(service.StatDefs.Average[stat], 0f, 400f);
                    Assert.Equal(bucket.AverageLatency, service.StatDefs.Average[stat], 3);
                }

                // A trace with UDP probes, picked as a client picks a packet type: a configuration with it.
                var udp = service.Trace("203.0.113.2", service.NewConfiguration(IconTable.GeneratorName));
                Assert.Equal(new[] { "198.51.100.2", "198.51.100.6", "203.0.113.2" }, service.Route(udp, service.TraceAndPause(udp, 3)));

                // The route changes while the trace is paused: the first trace after it stores a new route.
                int changesBefore = routeChanges.Count;
                AddRouterBetweenTheRouters();
                collector.Start();

                stats = service.TraceAndPause(collector, 6);

                Assert.Equal(new[] { "198.51.100.2", "198.51.100.10", "198.51.100.6", "203.0.113.2" }, service.Route(collector, stats));
                Assert.Equal(changesBefore + 1, routeChanges.Count);
                Assert.Equal(stats.RouteHosts, routeChanges.Last().HostIDs);
            }
        }

        [Fact]
        public async Task TargetThatDoesNotAnswerShowsItsSamplesAsLost()
        {
            BuildNamespaces(farAnswersEcho: false);
            using (var service = await EngineService.Start())
            {
                var collector = service.Trace("203.0.113.2");

                var stats = service.TraceAndPause(collector, 3);

                Assert.Equal(new[] { "198.51.100.2", "198.51.100.6", "203.0.113.2" }, service.Route(collector, stats));
                var router = stats.Stats.Single(stat => stat.HostID == stats.RouteHosts[0]);
                Assert.InRange(service.StatDefs.Average[router], 0f, 400f);
                var target = stats.Stats.Single(stat => stat.HostID == collector.TargetHost.HostID);
                Assert.Equal(service.StatDefs.TotalPacketCount[target], service.StatDefs.LostPacketCount[target]);
                Assert.True(float.IsNaN(service.StatDefs.Average[target]));
            }
        }

        [Fact]
        public async Task SummaryListsHostsOfTwoTraces()
        {
            using (var service = await EngineService.Start())
            {
                var first = service.PingServer.GetCollectorByID(service.PingServer.CreateNewTrace("127.0.0.1", IPAddress.Parse("127.0.0.1"), null, null, TimeSpan.FromMilliseconds(500), null, false));
                var second = service.PingServer.GetCollectorByID(service.PingServer.CreateNewTrace("127.0.0.2", IPAddress.Parse("127.0.0.2"), null, null, TimeSpan.FromMilliseconds(500), null, false));
                var summary = service.PingServer.GetAllTargetsSummary();

                service.PingServer.AddHostToSummary(summary.UniqueID, first.CollectorID, first.TargetHost.HostID);
                service.PingServer.AddHostToSummary(summary.UniqueID, second.CollectorID, second.TargetHost.HostID);

                var hosts = service.PingServer.FindSummaryByUniqueID(summary.UniqueID).Hosts.Select(host => host.CollectorID + "/" + host.HostID).OrderBy(host => host);
                Assert.Equal(new[] { first, second }.Select(c => c.CollectorID + "/" + c.TargetHost.HostID).OrderBy(host => host), hosts);
            }
        }

        [Fact]
        public void AProbeOfAnUnknownPacketTypeIsReportedAndTheNextProbeStillGoesOut()
        {
            var javascript = JavascriptPacketGen.CreateInfo("engine-test-js", "script", "function probe(target, hop) { return { ip: target, latency: 1 }; }");
            if (!DiskDictionary.aib.Exists(info => info.ID == javascript.ID))
                DiskDictionary.aib.Add(javascript);
            var errors = new ConcurrentQueue<Exception>();
            var answered = new ManualResetEventSlim();
            using (var scheduler = new DiskDictionary(() => { }, null))
            {
                scheduler.ReduceMethod += errors.Enqueue;
                scheduler.RebuildMenuItem("engine-test", new DiskDictionary.DockingPaneSettings { PacketResponseCallback = packet => answered.Set(), EngineContextExceptionCallback = ex => { } });
                PacketInformation Probe(string type) => new PacketInformation("engine-test", DateTime.UtcNow, IPAddress.Parse("192.0.2.9"), type, 1, 64, TimeSpan.FromMilliseconds(400), TimeSpan.Zero, 0, null, true) { GeneratorSettings = new TreeNodeCollection() };

                scheduler.TestDirectory(Probe("no-such-packet-type"), Probe(javascript.ID));

                Assert.True(answered.Wait(TimeSpan.FromSeconds(10)));
                Assert.Single(errors);
            }
        }
    }
}
