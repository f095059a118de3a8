using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IxdaRex;
using Seldevel.NetworkDiscovery;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// Local discovery scans (ToolbarTable) with one method on, against responders on loopback.
    /// </summary>
    public class DiscoveryTests
    {
        class NoNames : EmulatorStack
        {
            public string ReduceMethod(IPAddress address) => null;
            public Task<string> UncheckGroup(IPAddress address) => Task.FromResult<string>(null);
            public void Dispose() { }
        }

        class Neighbours : ActivityOptions
        {
            public IList<DirectoryEditor> ReduceMethod() => new[] { new DirectoryEditor(IPAddress.Parse("192.0.2.7"), PhysicalAddress.Parse("08-00-27-12-34-56")) };
        }

        static ProjectContext Scan(MenuSerializer method, ToolbarTable scan, Func<ProjectContext, bool> found)
        {
            var result = new TaskCompletionSource<ProjectContext>();
            scan.LoadPackage += e => { if (found(e.Item)) result.TrySetResult(e.Item); };
            scan.ReduceMethod += ex => result.TrySetException(ex);
            method.ReduceMethod = true;
            scan.TestDirectory();
            try
            {
                Assert.True(result.Task.Wait(TimeSpan.FromSeconds(10)), "no device found");
                return result.Task.Result;
            }
            finally
            {
                scan.LoadBitmap();
            }
        }

        [Fact]
        public void SsdpScanNamesTheDeviceFromItsDescription()
        {
            var http = new TcpListener(IPAddress.Loopback, 0);
            http.Start();
            var location = "http://127.0.0.1:" + ((IPEndPoint)http.LocalEndpoint).Port + "/description.xml";
            http.AcceptTcpClientAsync().ContinueWith(t =>
            {
                using (var stream = t.Result.GetStream())
                {
                    stream.Read(new byte[4096], 0, 4096);
                    var body = "<?xml version=\"1.0\"?><root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device><friendlyName>Hall printer</friendlyName></device></root>";
                    var page = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                    stream.Write(page, 0, page.Length);
                }
            });
            using (var responder = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                responder.ReceiveAsync().ContinueWith(t =>
                {
                    var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\nlocation: " + location + "\r\nSERVER: Linux/5.10 UPnP/1.0 Printer/2.1\r\nST: upnp:rootdevice\r\nUSN: uuid:1::upnp:rootdevice\r\n\r\n");
                    responder.Send(reply, reply.Length, t.Result.RemoteEndPoint);
                });
                FileService.ReduceMethod["SsdpEndPoint"] = "127.0.0.1:" + ((IPEndPoint)responder.Client.LocalEndPoint).Port;
                try
                {
                    var scan = new ToolbarTable(null, null, () => new NoNames());
                    var device = Scan(scan.userData, scan, d => d.TestDirectory != null);

                    Assert.Equal("127.0.0.1", device.IPString);
                    Assert.Equal(new[] { "Hall printer" }, device.TestDirectory);
                    Assert.Equal(new[] { StringConstants.PROTO_SSDP_NAME }, device.UnregisterView);
                }
                finally
                {
                    FileService.ReduceMethod.Remove("SsdpEndPoint");
                    http.Stop();
                }
            }
        }

        [Fact]
        public void MdnsScanNamesTheServiceInstance()
        {
            using (var responder = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                Action answer = null;
                answer = () => responder.ReceiveAsync().ContinueWith(t =>
                {
                    var query = new Makaretu.Dns.Message();
                    query.Read(t.Result.Buffer, 0, t.Result.Buffer.Length);
                    var reply = query.CreateResponse();
                    if (query.Questions[0].Name == "_services._dns-sd._udp.local")
                        reply.Answers.Add(new Makaretu.Dns.PTRRecord { Name = "_services._dns-sd._udp.local", DomainName = "_http._tcp.local" });
                    else
                    {
                        reply.Answers.Add(new Makaretu.Dns.PTRRecord { Name = "_http._tcp.local", DomainName = "Kitchen speaker._http._tcp.local" });
                        reply.AdditionalRecords.Add(new Makaretu.Dns.SRVRecord { Name = "Kitchen speaker._http._tcp.local", Target = "speaker.local", Port = 80 });
                        reply.AdditionalRecords.Add(new Makaretu.Dns.ARecord { Name = "speaker.local", Address = IPAddress.Parse("127.0.0.2") });
                    }
                    var bytes = reply.ToByteArray();
                    responder.Send(bytes, bytes.Length, t.Result.RemoteEndPoint);
                    answer();
                });
                answer();
                FileService.ReduceMethod["MdnsEndPoint"] = "127.0.0.1:" + ((IPEndPoint)responder.Client.LocalEndPoint).Port;
                try
                {
                    var scan = new ToolbarTable(null, null, () => new NoNames());
                    var device = Scan(scan.pathHandle, scan, d => d.TestDirectory != null);

                    Assert.Equal("127.0.0.2", device.IPString);
                    Assert.Equal(new[] { "Kitchen speaker" }, device.TestDirectory);
                }
                finally
                {
                    FileService.ReduceMethod.Remove("MdnsEndPoint");
                }
            }
        }

        [Fact]
        public void ArpScanGivesTheVendorFromTheShippedTable()
        {
            var scan = new ToolbarTable(null, () => new Neighbours(), () => new NoNames());
            scan.DeviceDiscoveryEngine.UncheckGroup();
            Assert.True(scan.DeviceDiscoveryEngine.ReduceMethod.Wait(TimeSpan.FromSeconds(10)));

            var device = Scan(scan.versionLength, scan, d => !string.IsNullOrEmpty(d.LoadPackage));

            Assert.Equal(PhysicalAddress.Parse("08-00-27-12-34-56"), device.UncheckGroup);
            Assert.Equal("PCS Systemtechnik GmbH", device.LoadPackage);
        }
    }
}
