using Seldevel.PacketGenerator;
using System;
using System.Net;
using System.Diagnostics;

namespace IxdaRex
{
    /// <summary>
    /// This class is for traceroute.  It's a bit different than ping and runs the traceroute command line tool instead.
    /// </summary>
    public class StubInvoker : IPacketGenerator
    {
        /// <summary>
        /// Only toggled by Start and Stop; SendPackets never reads it, so packets are sent whether
        /// or not the invoker is running.
        /// </summary>
        private bool isRunning;

        /// <summary>
        /// Delegate will all exception messages (more info available through event parameters)
        /// </summary>
        public event EditorFactory ContextException;
        /// <summary>
        /// Raised when a packet response has been received.
        /// </summary>
        public event EventHandler<PacketInformation> OnPacketResponse;
        /// <summary>
        /// UNSUPPORTED
        /// </summary>
        public decimal PacketsSent { get; set; }
        /// <summary>
        /// Optional thread priority setter - can be null.
        /// </summary>
        public Action ThreadPrioritySetter { get; set; }
        /// <summary>
        /// Always false for this generator
        /// </summary>
        public bool IsOverScheduled => false;

        /// <summary>
        /// Default constructor
        /// </summary>
        public StubInvoker()
        {

        }

        /// <summary>
        /// Stops the ping invoker on this object.
        /// </summary>
        public void Stop()
        {
            // Stopping an invoker that is not running is a no-op.
            if (!isRunning)
            {
                return;
            }
            isRunning = false;
        }

        /// <summary>
        /// Starts ping invoker on this object.
        /// </summary>
        public void Start()
        {
            isRunning = true;
        }

        /// <summary>
        /// Ensures that the ping object is started
        /// </summary>
        public void EnsureStarted()
        {
            if (!isRunning)
            {
                Start();
            }
        }

        /// <summary>
        /// Builds traceroute command line based on given parameters.
        /// </summary>
        private string BuildCommandLine(string commandFormat, IPAddress ipTarget, TimeSpan timeout, ushort hop, int packetSize)
        {
            // Timeout is rounded to whole seconds, so 1.4 s becomes 1 and 1.6 s becomes 2; a
            // sub-second timeout can round to 0.
            return commandFormat.Replace(ConfigSet.PublishIcon(43314), Math.Round(timeout.TotalSeconds).ToString())
                                .Replace(ConfigSet.PublishIcon(43333), hop.ToString())
                                .Replace(ConfigSet.PublishIcon(43344), ipTarget.ToString())
                                .Replace(ConfigSet.PublishIcon(43361), packetSize.ToString());
        }

        /// <summary>
        /// Sets up the packet response from a traceroute output line
        /// </summary>
        private void ParseTracerouteLine(PacketInformation request, string line)
        {
            // Expects the hop line as space-separated fields with the reply address or the timeout
            // marker in field 1 and the latency in field 2; a shorter line throws
            // IndexOutOfRangeException, caught in SendPackets.
            string[] lineDelimitedIntoThree = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A timeout marker in place of the address ends parsing without setting latency or
            // reply address.
            if (string.Equals(lineDelimitedIntoThree[1], ConfigSet.PublishIcon(15255)))
            {
                request.SetDidTimeout();
                return;
            }
            IPAddress addr = IPAddress.Parse(lineDelimitedIntoThree[1]);
            // float.Parse uses the current culture, so the decimal separator in the tool output
            // must match it.
            float delay = float.Parse(lineDelimitedIntoThree[2]);
            request.SetLatency(delay);
            request.SetReplyAddress(addr);
        }

        /// <summary>
        /// Sends packet requests
        /// </summary>
        /// <param name="packetRequests">Packet requests to send</param>
        public async void SendPackets(params PacketInformation[] packetRequests)
        {
            foreach (var packet in packetRequests)
            {
                try
                {
                    string proc = BuildCommandLine(ConfigSet.PublishIcon(155314), packet.TargetAddress,
                        packet.Timeout, packet.Hop, packet.PacketSize);
                    // The command splits at the first space only: the program name is parts[0] and
                    // everything else goes into parts[1] as arguments, so a command with no space
                    // throws here.
                    string[] parts = proc.Split(new char[] { ' ' }, 2);
                    var psinfo = new ProcessStartInfo(parts[0], parts[1]);
                    psinfo.RedirectStandardOutput = true;
                    psinfo.RedirectStandardError = true;
                    psinfo.UseShellExecute = false;
                    var execProcess = new Process() { StartInfo = psinfo };
                    bool procRtn = execProcess.Start();
                    // Only the first output line is read; execProcess is never awaited for exit or
                    // disposed.
                    string line = await execProcess.StandardOutput.ReadLineAsync();
                    // A null line from an empty output throws inside ParseTracerouteLine and goes
                    // to ContextException.
                    ParseTracerouteLine(packet, line);
                    if (this.OnPacketResponse != null)
                    {
                        this.OnPacketResponse(this, packet);
                    }
                }
                catch (Exception ex)
                {
                    // Each packet's failure is reported separately and the loop goes on to the
                    // next packet.
                    ContextException?.Invoke(ex, packet.CollectorID);
                }
            }
        }
    }
}
