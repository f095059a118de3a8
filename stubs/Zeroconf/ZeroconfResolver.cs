// Stand-in for Zeroconf's resolver (the library is not served): mDNS service browsing and resolution.
// Queries go as DNS messages (Makaretu.Dns) from an ephemeral port to the mDNS group, so responders
// answer by unicast (RFC 6762, 6.7). The group and port are MulticastEndPoint (default 224.0.0.251:5353).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Makaretu.Dns;

namespace Zeroconf
{
    public static class ZeroconfResolver
    {
        private const string ServicesName = "_services._dns-sd._udp.local";

        public static IPEndPoint MulticastEndPoint { get; set; } = new IPEndPoint(System.Net.IPAddress.Parse("224.0.0.251"), 5353);

        /// <summary>
        /// The service types answering on the network: key the service type, values the addresses
        /// that announce it.
        /// </summary>
        public static async Task<ILookup<string, string>> BrowseDomainsAsync(TimeSpan scanTime, int retries, int retryDelayMilliseconds, Action<string, string> callback, CancellationToken cancellationToken)
        {
            var found = new List<KeyValuePair<string, string>>();
            await Query(new[] { ServicesName }, scanTime, retries, retryDelayMilliseconds, (message, from) =>
            {
                foreach (var ptr in message.Answers.OfType<PTRRecord>().Where(r => r.Name == ServicesName))
                {
                    var entry = new KeyValuePair<string, string>(ptr.DomainName.ToString(), from.ToString());
                    if (found.Contains(entry))
                        continue;
                    found.Add(entry);
                    callback?.Invoke(entry.Key, entry.Value);
                }
            }, cancellationToken).ConfigureAwait(false);
            return found.ToLookup(e => e.Key, e => e.Value);
        }

        /// <summary>
        /// The instances of the given service types, each with its name and address, handed to the
        /// callback as they arrive.
        /// </summary>
        public static async Task<IReadOnlyList<IZeroconfHost>> ResolveAsync(IEnumerable<string> protocols, TimeSpan scanTime, int retries, int retryDelayMilliseconds, Action<IZeroconfHost> callback, CancellationToken cancellationToken)
        {
            var names = protocols.ToArray();
            var hosts = new List<IZeroconfHost>();
            await Query(names, scanTime, retries, retryDelayMilliseconds, (message, from) =>
            {
                var records = message.Answers.Concat(message.AdditionalRecords).ToList();
                foreach (var ptr in records.OfType<PTRRecord>().Where(r => names.Any(n => r.Name == n)))
                {
                    var srv = records.OfType<SRVRecord>().FirstOrDefault(r => r.Name == ptr.DomainName);
                    var address = srv == null ? null : records.OfType<ARecord>().FirstOrDefault(r => r.Name == srv.Target)?.Address;
                    var host = new ZeroconfHost
                    {
                        DisplayName = ptr.DomainName.Labels[0],
                        IPAddress = (address ?? from).ToString()
                    };
                    if (hosts.Any(h => h.DisplayName == host.DisplayName && h.IPAddress == host.IPAddress))
                        continue;
                    hosts.Add(host);
                    callback?.Invoke(host);
                }
            }, cancellationToken).ConfigureAwait(false);
            return hosts;
        }

        /// <summary>
        /// Sends a PTR query for the names, retries times, and hands each answer received within
        /// scanTime of a sending to onAnswer.
        /// </summary>
        private static async Task Query(string[] names, TimeSpan scanTime, int retries, int retryDelayMilliseconds, Action<Message, IPAddress> onAnswer, CancellationToken cancellationToken)
        {
            var query = new Message();
            foreach (var name in names)
                query.Questions.Add(new Question { Name = name, Type = DnsType.PTR, Class = DnsClass.IN });
            var bytes = query.ToByteArray();
            var endPoint = MulticastEndPoint;
            using (var client = new UdpClient(endPoint.AddressFamily))
            using (cancellationToken.Register(client.Close))
            {
                Task<UdpReceiveResult> receive = null;
                for (var attempt = 0; attempt < Math.Max(retries, 1); attempt++)
                {
                    if (attempt > 0)
                        await Task.Delay(retryDelayMilliseconds, cancellationToken).ConfigureAwait(false);
                    await client.SendAsync(bytes, bytes.Length, endPoint).ConfigureAwait(false);
                    var end = DateTime.UtcNow + scanTime;
                    while (true)
                    {
                        receive = receive ?? client.ReceiveAsync();
                        var left = end - DateTime.UtcNow;
                        if (left <= TimeSpan.Zero || await Task.WhenAny(receive, Task.Delay(left)).ConfigureAwait(false) != receive)
                            break;
                        var result = await receive.ConfigureAwait(false);
                        receive = null;
                        var answer = new Message();
                        try
                        {
                            answer.Read(result.Buffer, 0, result.Buffer.Length);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        if (answer.IsResponse)
                            onAnswer(answer, result.RemoteEndPoint.Address);
                    }
                }
            }
            cancellationToken.ThrowIfCancellationRequested();
        }
    }
}
