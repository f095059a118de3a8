/*
 * Runs the system traceroute tool once per packet request to probe a single hop, then writes the
 * outcome onto that request. ProjectManager builds each command line from a template, starts the
 * process, and reads only the first line of standard output. ParseReply turns that line into a
 * timeout mark, or into a latency and reply address, before subscribers of OnPacketResponse are
 * notified. Failures go to ContextException along with the request's collector ID. The file also
 * holds settings classes, a sequential-layout struct that pairs a count with a handle array, and
 * an extension that pulls a nested packet out of a parsed one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Seldevel.PacketGenerator;
using Seldevel.Settings;

namespace IxdaRex
{
    public class ProjectManager : IPacketGenerator
    {
        /// <summary>
        /// Both -M and -m take the same hop, so each run probes exactly that one hop, and -q 1
        /// sends one query to it; FormatCommand fills in the braced placeholders.
        /// </summary>
        private const string TracerouteCommand = "traceroute -n -q 1 -P ICMP -w {timeout} -M {hop} -m {hop} {target}";

        private bool isStarted;

        public event AspectAttribute ContextException;
        public decimal PacketsSent { get; set; } = 0;
        public Action ThreadPrioritySetter { get; set; }
        /// <summary>
        /// Always reports false, whatever the state.
        /// </summary>
        public bool IsOverScheduled { get { return (false); } }

        private event EventHandler<PacketInformation> packetResponse;

        /// <summary>
        /// The custom accessors combine delegates into and remove them from the private
        /// packetResponse event, which SendPackets raises.
        /// </summary>
        public event EventHandler<PacketInformation> OnPacketResponse
        {
            add
            {
                packetResponse = (EventHandler<PacketInformation>)Delegate.Combine(packetResponse, value);
            }
            remove
            {
                packetResponse = (EventHandler<PacketInformation>)Delegate.Remove(packetResponse, (EventHandler<PacketInformation>)value);
            }
        }

        /// <summary>
        /// Start, Stop and EnsureStarted only flip isStarted; SendPackets sends whether or not the
        /// flag is set.
        /// </summary>
        public void Stop()
        {
            if (!isStarted)
                return;
            isStarted = false;
        }

        public void Start()
        {
            isStarted = true;
        }

        public void EnsureStarted()
        {
            if (!isStarted)
                Start();
        }

        /// <summary>
        /// The timeout is rounded to whole seconds, so 1.6 s becomes "2"; Math.Round rounds halves
        /// to even, so 2.5 s becomes "2".
        /// </summary>
        private string FormatCommand(string template, IPAddress target, TimeSpan timeout, ushort hop, int packetSize)
        {
            return template
                .Replace("{timeout}", Math.Round(timeout.TotalSeconds).ToString())
                .Replace("{hop}", hop.ToString())
                .Replace("{target}", target.ToString())
                .Replace("{packetSize}", packetSize.ToString());
        }

        private void ParseReply(PacketInformation packet, string output)
        {
            var parts = output.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A "*" reply marks a timeout and returns before any address or number is parsed.
            if (parts[1] == "*")
            {
                packet.SetDidTimeout();
                return;
            }

            var address = IPAddress.Parse(parts[1]);
            // float.Parse uses the invariant culture, matching the dotted decimal separator
            // printed by the tool.
            var timing = float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture);
            packet.SetLatency(timing);
            packet.SetReplyAddress(address);
        }
        /// <summary>
        /// Being async void, callers cannot await it; requests still run one after another, because
        /// each iteration awaits its read before the next process starts.
        /// </summary>
        public async void SendPackets(params PacketInformation[] packetRequests)
        {
            foreach (var packetRequest in packetRequests)
            {
                // Any exception in one request, including a parse error or a failed start, is
                // handed to ContextException, and the loop goes on to the next request.
                try
                {
                    var commandString = FormatCommand(TracerouteCommand,
                        packetRequest.TargetAddress, packetRequest.Timeout, packetRequest.Hop, packetRequest.PacketSize);
                    // Splits at the first space only, so the program name is "traceroute" and the
                    // rest stays intact as the argument string.
                    var commandParts = commandString.Split(new char[] { ' ' }, 2);

                    var command = commandParts[0];
                    var arguments = commandParts[1];
                    Process ProcessRunner = new Process()
                    {
                        StartInfo = new ProcessStartInfo()
                        {
                            FileName = command,
                            Arguments = arguments,
                            RedirectStandardOutput = true,
                            RedirectStandardError = true,
                            UseShellExecute = false,
                        }
                    };
                    var didSucceed = ProcessRunner.Start();

                    // Only the first line of output is read; any further lines are not consumed.
                    var processOutput = await ProcessRunner.StandardOutput.ReadLineAsync();

                    ParseReply(packetRequest, processOutput);
                    // The null check skips raising the event when nobody has subscribed.
                    if (packetResponse != null)
                    {
                        packetResponse(this, packetRequest);
                    }

                }
                catch (Exception e) { ContextException?.Invoke(e, packetRequest.CollectorID); }
            }
        }
    }

    public class FileProvider : SettingsBase, IPacketGeneratorSettings
    {
    }

    public class Drive : SettingsBase, IPacketGeneratorSettings
    {
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct QueueEditor
    {
        /// <summary>
        /// Holds the number of entries in amk.
        /// </summary>
        public uint currentWrapper;
        public IntPtr[] amk;

        /// <summary>
        /// Builds a new empty instance, with a zero count and an empty array, on every access.
        /// </summary>
        public static QueueEditor ClearTextFile => new QueueEditor()
        {
            amk = new IntPtr[0],
            currentWrapper = 0,
        };

        /// <summary>
        /// The count comes from handles.Length, and the array is stored as passed in, not copied.
        /// </summary>
        public static QueueEditor CopyPciture(params IntPtr[] handles)
        {
            return new QueueEditor()
            {
                currentWrapper = (uint)handles.Length,
                amk = handles,
            };
        }
    }

    public static class SymbolSet
    {
        /// <summary>
        /// Returns the embedded packet of the requested type, or null where the packet holds none.
        /// </summary>
        public static TPacket ClearTextFile<TPacket>(this PacketDotNet.Packet packet) where TPacket : PacketDotNet.Packet
        {
            return (TPacket)packet.Extract<TPacket>();
        }
    }

    public class WindowQueue : SettingsBase, IPacketGeneratorSettings
    {
        private ushort targetPortStart;
        private ushort targetPortEnd;

        public WindowQueue()
        {
        }

        /// <summary>
        /// The Setting attribute supplies the default start value; TargetPortEnd supplies the end
        /// of the range.
        /// </summary>
        [Setting((ushort)33434)]
        public ushort TargetPortStart
        {
            get { return targetPortStart; } set { targetPortStart = value; }
        }

        [Setting((ushort)33625)]
        public ushort TargetPortEnd
        {
            get { return targetPortEnd; } set { targetPortEnd = value; }
        }
    }
}
