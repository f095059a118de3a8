/*
 * For each request, fills a command template, runs it as a child process, reads the first line of
 * its standard output and records either a timeout or a latency and reply address on that request.
 * It then raises OnPacketResponse. Any failure is reported through ContextException with the
 * request's collector ID, and the loop moves on to the next request. Start, Stop and EnsureStarted
 * only toggle the running flag.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Threading;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
    public class StreamInfo : IPacketGenerator
    {
        public decimal PacketsSent { get; set; } = 0;

        public Action ThreadPrioritySetter { get; set; }

        public bool IsOverScheduled
        {
            get { return false; }
        }

        public event AspectAttribute ContextException;
        public event EventHandler<PacketInformation> OnPacketResponse;

        private bool running = false;

        private const string CommandTemplate = "traceroute -n -q 1 -P ICMP -w {timeout} -M {hop} -m {hop} {target}";
        
        public void Stop()
        {
            if (!running) return;
            running = false;
        }

        public void Start()
        {
            running = true;
        }

        public void EnsureStarted()
        {
            if (!running) Start();
        }

        /// <summary>
        /// Replaces four placeholders, each obtained from ImageStream.ReduceMethod, with values.
        /// The timeout is rounded to whole seconds, so 2.6 s becomes "3"; Math.Round rounds halves
        /// to even, so 2.5 s becomes "2".
        /// </summary>
        private string FormatCommand(string template, IPAddress target, TimeSpan timeout, ushort hop, int packetSize)
        {
            return template
                .Replace(ImageStream.ReduceMethod(44104), Math.Round(timeout.TotalSeconds).ToString())
                .Replace(ImageStream.ReduceMethod(44123), hop.ToString())
                .Replace(ImageStream.ReduceMethod(44134), target.ToString())
                .Replace(ImageStream.ReduceMethod(44151), packetSize.ToString());
        }

        /// <summary>
        /// Being async void, callers cannot await completion. Requests run one after another
        /// because each read is awaited before the next starts.
        /// </summary>
        public async void SendPackets(params PacketInformation[] packetRequests)
        {
            foreach (var packetInformation in packetRequests)
            {
                try
                {
                    // The split is at the first space only, so the first token is the executable
                    // and the rest stays intact as its arguments. A template with no space makes
                    // parts[1] throw, which the catch below reports.
                    var parts = FormatCommand(ImageStream.ReduceMethod(156010),
                        packetInformation.TargetAddress,
                        packetInformation.Timeout,
                        packetInformation.Hop,
                        packetInformation.PacketSize).Split(new[] {' '}, 2);

                    var path = parts[0];
                    var arguments = parts[1];

                    var process = new Process
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            FileName = path,
                            Arguments = arguments,
                            RedirectStandardOutput = true,
                            RedirectStandardError = true,
                            UseShellExecute = false
                        }
                    };

                    process.Start();

                    // Only the first output line is parsed.
                    var awaiter = process.StandardOutput.ReadLineAsync();

                    var line = await awaiter;
                        
                    ParseReply(packetInformation, line);


                    if (OnPacketResponse != null)
                        OnPacketResponse(this, packetInformation);
                }
                catch (Exception e)
                {
                    // Also receives parse failures, such as a null line at end of output or too
                    // few fields.
                    ContextException?.Invoke(e, packetInformation.CollectorID);
                }
            }
        }

        private void ParseReply(PacketInformation packetInformation, string line)
        {
            var fields = line.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
            if (fields[1] == ImageStream.ReduceMethod(15671))
            {
                packetInformation.SetDidTimeout();
                return;
            }

            var replyAddress = IPAddress.Parse(fields[1]);
            var latency = float.Parse(fields[2], CultureInfo.InvariantCulture);
            packetInformation.SetLatency(latency);
            packetInformation.SetReplyAddress(replyAddress);
        }
    }
}
