using System;
using System.Collections.Generic;
using System.Diagnostics;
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
    /// Traces with ICMP on a raw socket (root), through the scheduler and ToolboxFactory joined the
    /// way the collector joins them. The far tests build their own network namespaces:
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

        [Fact]
        public void TraceFindsTheRoutersOfAHostTwoRoutersAwayInOrder()
        {
            BuildNamespaces(farAnswersEcho: true);

            var traces = Trace("203.0.113.2", 3);

            Assert.Equal(new[] { "198.51.100.2", "198.51.100.6", "203.0.113.2" }, Route(traces.Last()));
            Assert.All(traces.Last().HostLatencies.Values, latency => Assert.InRange(latency, 0f, 400f));
        }

        [Fact]
        public void TargetThatDoesNotAnswerShowsItsSamplesAsLost()
        {
            BuildNamespaces(farAnswersEcho: false);

            var traces = Trace("203.0.113.2", 3);

            var last = traces.Last();
            Assert.Equal(new[] { "198.51.100.2", "198.51.100.6", "203.0.113.2" }, Route(last));
            Assert.InRange(last.HostLatencies[1], 0f, 400f);
            Assert.All(traces.Skip(1), trace => Assert.True(NetworkSet.UncheckGroup(trace.HostLatencies[3])));
        }
    }
}
