// Stand-in for SsdpRadar's finder (the library is not served): sends M-SEARCH requests to the SSDP
// group, reads the unicast replies for the aggregation period, one device per address, and reads each
// device's LOCATION page for its friendly name. The group and port are MulticastEndPoint (default
// 239.255.255.250:1900).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using System.Xml.Linq;

namespace SsdpRadar
{
    public static class FinderService
    {
        public static IPEndPoint MulticastEndPoint { get; set; } = new IPEndPoint(IPAddress.Parse("239.255.255.250"), 1900);

        /// <summary>
        /// Sends requestCount M-SEARCH requests spread over aggregationPeriod and posts each device that
        /// answers, with its description read within itemTimeout; the block completes at the end.
        /// </summary>
        public static BufferBlock<SsdpDevice> StreamDevices(int requestCount, TimeSpan itemTimeout, TimeSpan aggregationPeriod, CancellationToken cancellationToken)
        {
            var devices = new BufferBlock<SsdpDevice>();
            Task.Run(async () =>
            {
                try
                {
                    await Search(devices, requestCount, itemTimeout, aggregationPeriod, cancellationToken).ConfigureAwait(false);
                    devices.Complete();
                }
                catch (Exception ex)
                {
                    ((IDataflowBlock)devices).Fault(ex);
                }
            });
            return devices;
        }

        private static async Task Search(BufferBlock<SsdpDevice> devices, int requestCount, TimeSpan itemTimeout, TimeSpan aggregationPeriod, CancellationToken cancellationToken)
        {
            var endPoint = MulticastEndPoint;
            var request = Encoding.ASCII.GetBytes("M-SEARCH * HTTP/1.1\r\nHOST: " + endPoint + "\r\nMAN: \"ssdp:discover\"\r\nMX: 1\r\nST: ssdp:all\r\n\r\n");
            var seen = new HashSet<IPAddress>();
            var fetches = new List<Task>();
            var end = DateTime.UtcNow + aggregationPeriod;
            var interval = TimeSpan.FromTicks(aggregationPeriod.Ticks / Math.Max(requestCount, 1));
            using (var client = new UdpClient(endPoint.AddressFamily))
            using (cancellationToken.Register(client.Close))
            {
                Task<UdpReceiveResult> receive = null;
                for (var sent = 0; sent < Math.Max(requestCount, 1); sent++)
                {
                    await client.SendAsync(request, request.Length, endPoint).ConfigureAwait(false);
                    var next = sent + 1 < requestCount ? DateTime.UtcNow + interval : end;
                    while (true)
                    {
                        receive = receive ?? client.ReceiveAsync();
                        var left = next - DateTime.UtcNow;
                        if (left <= TimeSpan.Zero || await Task.WhenAny(receive, Task.Delay(left)).ConfigureAwait(false) != receive)
                            break;
                        var result = await receive.ConfigureAwait(false);
                        receive = null;
                        var device = Parse(Encoding.ASCII.GetString(result.Buffer), result.RemoteEndPoint.Address);
                        if (device != null && seen.Add(device.RemoteEndPoint))
                            fetches.Add(Describe(device, itemTimeout, cancellationToken).ContinueWith(_ => devices.Post(device), TaskScheduler.Default));
                    }
                }
                await Task.WhenAll(fetches).ConfigureAwait(false);
            }
            cancellationToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// A search reply ("HTTP/1.1 200 OK" with SERVER and LOCATION headers); null for anything
        /// else, such as another finder's M-SEARCH.
        /// </summary>
        internal static SsdpDevice Parse(string text, IPAddress sender)
        {
            var lines = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            if (!lines[0].StartsWith("HTTP/", StringComparison.OrdinalIgnoreCase))
                return null;
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in lines.Skip(1))
            {
                var colon = line.IndexOf(':');
                if (colon > 0)
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            string server, location;
            headers.TryGetValue("SERVER", out server);
            headers.TryGetValue("LOCATION", out location);
            Uri uri;
            return new SsdpDevice
            {
                RemoteEndPoint = sender,
                Server = server,
                Location = Uri.TryCreate(location, UriKind.Absolute, out uri) ? uri : null
            };
        }

        /// <summary>
        /// Reads the device description at LOCATION for its friendly name; leaves Info null when the
        /// page cannot be read within the timeout.
        /// </summary>
        private static async Task Describe(SsdpDevice device, TimeSpan timeout, CancellationToken cancellationToken)
        {
            if (device.Location == null)
                return;
            try
            {
                using (var http = new HttpClient { Timeout = timeout })
                {
                    var page = await http.GetStringAsync(device.Location).ConfigureAwait(false);
                    var name = XDocument.Parse(page).Descendants().FirstOrDefault(e => e.Name.LocalName == "friendlyName");
                    device.Info = new SsdpDeviceInfo { FriendlyName = name?.Value };
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is System.Xml.XmlException || ex is IOException)
            {
            }
        }
    }
}
