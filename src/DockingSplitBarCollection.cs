/*
 * Simulates a packet generator by asking an HTTP server to probe each target, then replaying the
 * answer after the delay the server reported. SendPackets sends one GET per request with dst and
 * ttl query arguments and reads a JSON ip and latency. It marks the request as replied or timed
 * out and files it in pendingReplies under the tick it is due. ReplyWorker, started by Start,
 * raises OnPacketResponse for each due entry and sleeps until the next one; replySignal wakes it
 * early after each batch. Both sides lock pendingReplies.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Seldevel.PacketGenerator;
using Seldevel.Settings;

#endregion

namespace IxdaRex {
    public class DeploymentType : IPacketGenerator {
        public const string keywordsList = "SimulatorPacketGen";
        private AutoResetEvent replySignal = new AutoResetEvent(false);
        private CancellationTokenSource cancellationSource = new CancellationTokenSource();
        /// <summary>
        /// Keyed by the tick at which the result is due; SortedList throws on a duplicate key, so
        /// a result due in an already used tick is moved to the next free tick.
        /// </summary>
        private SortedList<long, PacketInformation> pendingReplies = new SortedList<long, PacketInformation>();
        private decimal packetsSent;
        private Action threadPrioritySetter;
        private HttpClient httpClient;
        private CancellationToken cancellationToken;
        /// <summary>
        /// A server latency equal to this sentinel means the probe timed out.
        /// </summary>
        private const float TimeoutLatency = -32768f;
        private bool isStarted;
        public DeploymentType() { }

        public static string GenerateFile() {
            return FileService.ReduceMethod.Value<string>("ServerUrl");
        }

        public decimal PacketsSent {
            get => packetsSent;
            set => packetsSent = value;
        }

        public Action ThreadPrioritySetter {
            get => threadPrioritySetter;
            set => threadPrioritySetter = value;
        }

        public bool IsOverScheduled => false;

        public event EventHandler<PacketInformation> OnPacketResponse;

        public event AspectAttribute ContextException;

        public void Start() {
            // Raises the per-host limit on concurrent HTTP connections so that many probe requests
            // to one server can run at once.
            ServicePointManager.DefaultConnectionLimit = 100;
            httpClient        = new HttpClient();
            isStarted         = true;
            if (cancellationSource.IsCancellationRequested) cancellationSource = new CancellationTokenSource();
            cancellationToken = cancellationSource.Token;

            var task = Task.Factory.StartNew(ReplyWorker, TaskCreationOptions.LongRunning);
        }

        public void EnsureStarted() {
            if (!isStarted) Start();
        }

        public void Stop() {
            if (!isStarted) return;
            // Disposing the client makes in-flight GetStringAsync calls fail. SendPackets catches
            // that per request.
            httpClient.Dispose();
            isStarted = false;
            cancellationSource.Cancel();
        }

        private void ReplyWorker() {
            while (!cancellationToken.IsCancellationRequested) {
                TimeSpan timeout;
                var      now = DateTime.UtcNow.Ticks;
                lock (pendingReplies) {
                    // Walking from the end keeps RemoveAt from shifting entries not yet visited.
                    // Keys are ascending, so every due entry is found in a single pass.
                    for (var i = pendingReplies.Keys.Count - 1; i >= 0; i--) {
                        if (pendingReplies.Keys[i] <= now) {
                            var obj = pendingReplies.Values[i];
                            if (OnPacketResponse != null) OnPacketResponse.Invoke(this, obj);
                            pendingReplies.RemoveAt(i);
                        }
                    }

                    if (pendingReplies.Count > 0) {
                        // Entries still present are all later than now, so this wait is positive.
                        // For example, a next key 300 ms ahead gives a 300 ms wait, and an empty
                        // list waits 2 s.
                        timeout = TimeSpan.FromTicks(pendingReplies.Keys[0] - now);
                    } else {
                        timeout = TimeSpan.FromSeconds(2);
                    }
                }

                replySignal.WaitOne(timeout);
            }
        }

        /// <summary>
        /// Requests are processed one after another, each awaiting its HTTP call before the next
        /// starts. Because the method is async void, callers cannot await it and exceptions do not
        /// reach them.
        /// </summary>
        public async void SendPackets(params PacketInformation[] packetRequests) {
            try {
                foreach (var packetRequest in packetRequests) {
                    try {
                        var serverUrl = GenerateFile();

                        var uri = new UriBuilder(string.Format("{0}", serverUrl));

                        var arguments = $"dst={packetRequest.TargetAddress}&ttl={packetRequest.Hop}";

                        // UriBuilder.Query includes the leading question mark, which Substring
                        // strips. A server URL ending in "?x=1" becomes "x=1&dst=...&ttl=...";
                        // with no query, only the arguments are used.
                        if (uri.Query != null && uri.Query.Length > 1)
                            uri.Query = uri.Query.Substring(1) + "&" + arguments;
                        else
                            uri.Query = arguments;

                        var jsonStr = await httpClient.GetStringAsync(uri.Uri);

                        var data = JsonConvert.DeserializeObject<JsonReply>(jsonStr);

                        var latency = data.latency;
                        // A missing latency stays NaN, which never equals the sentinel. A reply
                        // without an ip then throws in IPAddress.Parse, and the line after the
                        // catch blocks marks the request as timed out.
                        if (latency == TimeoutLatency) {
                            packetRequest.SetDidTimeout();
                        } else {
                            var ip = IPAddress.Parse(data.ip);
                            packetRequest.SetReplyAddress(ip);
                            packetRequest.SetLatency(latency);
                        }
                    } catch (WebException wExc) {
                        // This means that the ping failed
                        packetRequest.SetDidTimeout();
                    } catch (OperationCanceledException cExc) {
                        // Stopping via cancellation token
                    } catch (Exception exc) {
                        ContextException?.Invoke(exc, packetRequest.CollectorID);
                    }

                    // Any request that ended without a reply address, including one that failed or
                    // was cancelled, is turned into a timeout here.
                    if (packetRequest.ReplyAddress == null) packetRequest.SetDidTimeout();
                    var timeout = packetRequest.IsTimeout
                        ? packetRequest.Timeout
                        : TimeSpan.FromMilliseconds(packetRequest.Latency);
                    // The result is due after the request's timeout or after the reported latency.
                    // For example, a latency of 12.5 ms schedules it 125000 ticks from now.
                    var key = DateTime.UtcNow.Ticks + timeout.Ticks;
                    lock (pendingReplies) {
                        while (pendingReplies.ContainsKey(key)) key++;
                        pendingReplies.Add(key, packetRequest);
                    }
                }

                // Wakes ReplyWorker once per batch so its wait is recomputed against the new
                // earliest entry.
                replySignal.Set();
            } catch (Exception exc) {
                ContextException?.Invoke(exc, packetRequests.FirstOrDefault()?.CollectorID);
            }
        }

        /// <summary>
        /// JSON shape returned by the server. latency starts as NaN so that a missing field can be
        /// told apart from a real value.
        /// </summary>
        private class JsonReply {
            #pragma warning disable IDE1006 // Naming Styles
            public string ip;
            public float latency = float.NaN;
            #pragma warning restore IDE1006 // Naming Styles
        }
    }

    public class DiskTable : SettingsBase, IPacketGeneratorSettings { }
}
