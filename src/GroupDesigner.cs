/*
 * Sends probe packets by running the system ping command once per request and reading its text
 * output back into that request. SendPackets builds the command from a template, starts the
 * process and waits for its standard output. ParseResponse then records a reply address, a latency
 * or a timeout on the request, and OnPacketResponse fires. Requests are handled one after another,
 * and a failure in one is raised through ContextException without stopping the rest. Start and
 * Stop track an active flag and a cancellation token.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
    public class GroupDesigner : IPacketGenerator
    {
        /// <summary>
        /// The first space separates the program from its arguments. With the standard ping options
        /// this sends one echo request (-c 1) with numeric output (-n), a TTL equal to the hop (-t)
        /// and a wait in seconds (-W).
        /// </summary>
        private const string PingArgumentsPath = "ping -n -c 1 -t {hop} -W {timeout} {target}";
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private bool _active;
        private CancellationToken _cancellationToken;
        public decimal PacketsSent { get; set; }

        public Action ThreadPrioritySetter { get; set; }
        public bool IsOverScheduled { get; } = false;
        public event AspectAttribute ContextException;
        public event EventHandler<PacketInformation> OnPacketResponse;

        public void Stop()
        {
            // Returning early makes further Stop calls do nothing once the generator is already
            // inactive.
            if (!_active) return;
            _active = false;
            _cancellationTokenSource.Cancel();
        }

        public void Start()
        {
            _active = true;
            _cancellationToken = _cancellationTokenSource.Token;
        }

        public void EnsureStarted()
        {
            if (!_active)
                Start();
        }

        private string FormatCommand(string template, IPAddress target, TimeSpan timeout, ushort hop, int packetSize)
        {
            // The timeout is rounded to whole seconds with Math.Round's banker's rounding, so 1.6
            // s gives 2 and 2.5 s also gives 2. Each placeholder is replaced wherever it appears
            // in the template.
            return template.Replace("{timeout}", Math.Round(timeout.TotalSeconds).ToString()).Replace("{hop}", hop.ToString()).Replace("{target}", target.ToString()).Replace("{packetsize}", packetSize.ToString());
        }

        private void ParseResponse(PacketInformation packet, string output)
        {
            // Contains is case-sensitive, so only a capitalised "From" takes this branch, not the
            // lowercase "from" in an ordinary reply line.
            if (output.Contains("From"))
            {
                // The first word after "From", up to a colon or whitespace, is the address of
                // the host that answered.
                var address = IPAddress.Parse(output.Substring(output.IndexOf("From") + 4).Split(new[] { ':', ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                packet.SetDidReplyNow();
                packet.SetReplyAddress(address);
            }
            else if (output.Contains("time="))
            {
                // The text after "time=" up to the next space is the latency, so "time=12.3 ms"
                // gives 12.3.
                var roundtripTime = float.Parse(output.Substring(output.IndexOf("time=") + 5).Split(new[] { ' ', '\r', '\n' }, 2)[0], System.Globalization.CultureInfo.InvariantCulture);
                packet.SetLatency(roundtripTime);
                packet.SetReplyAddress(packet.TargetAddress);
            }
            else
            {
                // Any other output, including empty output, is treated as a timeout.
                packet.SetDidTimeout();
            }
        }

        public async void SendPackets(params PacketInformation[] packetRequests)
        {
            foreach (var packetRequest in packetRequests)
                try
                {
                    // Splitting at the first space only keeps all the arguments together, so file
                    // is the program name and arguments is everything after it.
                    var values = FormatCommand(PingArgumentsPath, packetRequest.TargetAddress, packetRequest.Timeout, packetRequest.Hop, packetRequest.PacketSize).Split(new[] { ' ' }, 2);
                    var file = values[0];
                    var arguments = values[1];
                    var process = new System.Diagnostics.Process
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            FileName = file,
                            Arguments = arguments,
                            RedirectStandardOutput = true,
                            RedirectStandardError = true,
                            UseShellExecute = false
                        }
                    };
                    // The send time is stamped before the process starts, so it includes process
                    // start-up as well as the round trip.
                    packetRequest.SetSentNow();
                    process.Start();
                    // Reading to the end waits until ping closes its output, so each request
                    // finishes before the next one starts.
                    var result = await process.StandardOutput.ReadToEndAsync();
                    process.Kill();
                    ParseResponse(packetRequest, result);
                    if (OnPacketResponse != null) OnPacketResponse.Invoke(this, packetRequest);
                }
                catch (Exception generatorException)
                {
                    // Catching per request lets the loop go on to the next request after a
                    // failure.
                    ContextException?.Invoke(generatorException, null);
                }
        }
    }
}
