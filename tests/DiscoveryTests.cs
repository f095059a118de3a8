using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IxdaRex;
using Seldevel.NetworkDiscovery;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// Local discovery scans (ToolbarTable) as the program builds them, against responders in a
    /// network namespace of their own: this host 192.0.2.65 - 192.0.2.66 and 192.0.2.67 (the
    /// namespace, MAC 08:00:27:12:34:56), and on loopback.
    /// </summary>
    public class DiscoveryTests
    {
        class NoNames : EmulatorStack
        {
            public string ReduceMethod(IPAddress address) => null;
            public Task<string> UncheckGroup(IPAddress address) => Task.FromResult<string>(null);
            public void Dispose() { }
        }

        [DllImport("libc", SetLastError = true)]
        static extern int setns(int fd, int nstype);

        [DllImport("libc")]
        static extern int flock(int fd, int operation);

        static void Ip(string args)
        {
            using (var p = System.Diagnostics.Process.Start(new ProcessStartInfo("ip", args) { UseShellExecute = false }))
                p.WaitForExit();
        }

        /// <summary>
        /// Runs create on a thread of its own that has entered the namespace: the sockets it makes
        /// belong to the namespace.
        /// </summary>
        static T InNamespace<T>(string name, Func<T> create)
        {
            T result = default(T);
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    using (var ns = File.OpenRead("/var/run/netns/" + name))
                        if (setns(ns.SafeFileHandle.DangerousGetHandle().ToInt32(), 0x40000000) != 0)
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                    result = create();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.Start();
            thread.Join();
            if (error != null)
                throw error;
            return result;
        }

        /// <summary>
        /// Runs a scan with the given methods on until every device the test looks for is found as
        /// wanted, and gives the devices found by address.
        /// </summary>
        static Dictionary<string, ProjectContext> Scan(ToolbarTable scan, MenuSerializer[] methods, Func<Dictionary<string, ProjectContext>, bool> found)
        {
            var devices = new Dictionary<string, ProjectContext>();
            var done = new TaskCompletionSource<bool>();
            scan.LoadPackage += e =>
            {
                lock (devices)
                {
                    devices[e.Item.IPString] = e.Item;
                    if (found(devices))
                        done.TrySetResult(true);
                }
            };
            scan.ReduceMethod += ex => done.TrySetException(ex);
            foreach (var method in methods)
                method.ReduceMethod = true;
            scan.TestDirectory();
            try
            {
                Assert.True(done.Task.Wait(TimeSpan.FromSeconds(20)), "not found: " + string.Join(", ", devices.Keys));
                return devices;
            }
            finally
            {
                scan.LoadBitmap();
            }
        }

        static void AnswerSsdp(UdpClient responder, string server, string location)
        {
            responder.ReceiveAsync().ContinueWith(t =>
            {
                var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\n" + (location == null ? "" : "location: " + location + "\r\n") + "SERVER: " + server + "\r\nST: upnp:rootdevice\r\nUSN: uuid:1::upnp:rootdevice\r\n\r\n");
                responder.Send(reply, reply.Length, t.Result.RemoteEndPoint);
                AnswerSsdp(responder, server, location);
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        static void ServeDescription(TcpListener http, string friendlyName)
        {
            http.AcceptTcpClientAsync().ContinueWith(t =>
            {
                using (var stream = t.Result.GetStream())
                {
                    stream.Read(new byte[4096], 0, 4096);
                    var body = "<?xml version=\"1.0\"?><root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device><friendlyName>" + friendlyName + "</friendlyName></device></root>";
                    var page = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                    stream.Write(page, 0, page.Length);
                }
                ServeDescription(http, friendlyName);
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        static void AnswerMdns(UdpClient responder, string instance, IPAddress address)
        {
            responder.ReceiveAsync().ContinueWith(t =>
            {
                var query = new Makaretu.Dns.Message();
                query.Read(t.Result.Buffer, 0, t.Result.Buffer.Length);
                var reply = query.CreateResponse();
                if (query.Questions[0].Name == "_services._dns-sd._udp.local")
                    reply.Answers.Add(new Makaretu.Dns.PTRRecord { Name = "_services._dns-sd._udp.local", DomainName = "_http._tcp.local" });
                else
                {
                    reply.Answers.Add(new Makaretu.Dns.PTRRecord { Name = "_http._tcp.local", DomainName = instance + "._http._tcp.local" });
                    reply.AdditionalRecords.Add(new Makaretu.Dns.SRVRecord { Name = instance + "._http._tcp.local", Target = "device.local", Port = 80 });
                    reply.AdditionalRecords.Add(new Makaretu.Dns.ARecord { Name = "device.local", Address = address });
                }
                var bytes = reply.ToByteArray();
                responder.Send(bytes, bytes.Length, t.Result.RemoteEndPoint);
                AnswerMdns(responder, instance, address);
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        [Fact]
        public void ScanListsTheNamespaceDevicesByNameWithTheNeighbourVendor()
        {
            var ns = "ixd" + System.Diagnostics.Process.GetCurrentProcess().Id % 10000;
            // The addresses on this host's side are machine-wide, so test runs on the same machine take turns.
            using (var netnsLock = new FileStream("/tmp/ixdarex-discovery-netns.lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                flock(netnsLock.SafeFileHandle.DangerousGetHandle().ToInt32(), 2);
                Ip($"netns add {ns}");
                try
                {
                    Ip($"link add {ns}h type veth peer name {ns}n netns {ns}");
                    Ip($"addr add 192.0.2.65/29 dev {ns}h");
                    Ip($"link set {ns}h up");
                    Ip($"-n {ns} link set {ns}n address 08:00:27:12:34:56");
                    Ip($"-n {ns} addr add 192.0.2.66/29 dev {ns}n");
                    Ip($"-n {ns} addr add 192.0.2.67/29 dev {ns}n");
                    Ip($"-n {ns} link set {ns}n up");
                    // Addresses are usable once duplicate detection is over.
                    Thread.Sleep(500);

                    var printer = IPAddress.Parse("192.0.2.66");
                    var speaker = IPAddress.Parse("192.0.2.67");
                    using (var ssdp = InNamespace(ns, () => new UdpClient(new IPEndPoint(printer, 1900))))
                    using (var mdns = InNamespace(ns, () => new UdpClient(new IPEndPoint(speaker, 5353))))
                    {
                        var http = InNamespace(ns, () => { var listener = new TcpListener(printer, 80); listener.Start(); return listener; });
                        ServeDescription(http, "Hall printer");
                        AnswerSsdp(ssdp, "Linux/5.10 UPnP/1.0 Printer/2.1", "http://192.0.2.66/description.xml");
                        AnswerMdns(mdns, "Kitchen speaker", speaker);
                        FileService.ReduceMethod["SsdpEndPoint"] = "192.0.2.66:1900";
                        FileService.ReduceMethod["MdnsEndPoint"] = "192.0.2.67:5353";
                        try
                        {
                            // As the program builds it (MethodQueue.BuildSolution), with no host names asked of a DNS server.
                            var scan = new ToolbarTable(null, () => new IconTree(), () => new NoNames());
                            scan.DeviceDiscoveryEngine.UncheckGroup();
                            Assert.True(scan.DeviceDiscoveryEngine.ReduceMethod.Wait(TimeSpan.FromSeconds(10)));

                            var devices = Scan(scan, new[] { scan.userData, scan.pathHandle, scan.versionLength }, found =>
                                found.ContainsKey("192.0.2.66") && found["192.0.2.66"].TestDirectory != null && found["192.0.2.66"].UncheckGroup != null
                                && found.ContainsKey("192.0.2.67") && found["192.0.2.67"].TestDirectory != null);

                            Assert.Equal(new[] { "Hall printer" }, devices["192.0.2.66"].TestDirectory);
                            Assert.Contains(StringConstants.PROTO_SSDP_NAME, devices["192.0.2.66"].UnregisterView);
                            Assert.Equal(PhysicalAddress.Parse("08-00-27-12-34-56"), devices["192.0.2.66"].UncheckGroup);
                            Assert.Equal("PCS Systemtechnik GmbH", devices["192.0.2.66"].LoadPackage);
                            Assert.Equal(new[] { "Kitchen speaker" }, devices["192.0.2.67"].TestDirectory);
                            Assert.Contains(StringConstants.PROTO_MDNS_NAME, devices["192.0.2.67"].UnregisterView);
                        }
                        finally
                        {
                            FileService.ReduceMethod.Remove("SsdpEndPoint");
                            FileService.ReduceMethod.Remove("MdnsEndPoint");
                            http.Stop();
                        }
                    }
                }
                finally
                {
                    // Deleting the namespace deletes the veth pair with it.
                    Ip($"netns del {ns}");
                }
            }
        }

        [Fact]
        public void SsdpDeviceWithoutDescriptionIsNamedByItsServerHeader()
        {
            using (var responder = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                AnswerSsdp(responder, "Linux/5.10 UPnP/1.0 Camera/3.0", null);
                FileService.ReduceMethod["SsdpEndPoint"] = "127.0.0.1:" + ((IPEndPoint)responder.Client.LocalEndPoint).Port;
                try
                {
                    var scan = new ToolbarTable(null, null, () => new NoNames());
                    var devices = Scan(scan, new[] { scan.userData }, found => found.ContainsKey("127.0.0.1"));

                    Assert.Equal(new[] { "Linux/5.10 UPnP/1.0 Camera/3.0" }, devices["127.0.0.1"].TestDirectory);
                }
                finally
                {
                    FileService.ReduceMethod.Remove("SsdpEndPoint");
                }
            }
        }
    }
}
