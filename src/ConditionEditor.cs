/*
 * Sends ICMP echo requests to IPv4 and IPv6 targets over sockets, matches the replies to those
 * requests, and reports each result through OnPacketResponse. Start launches four long-running
 * tasks: a sender that drains the queue SendPackets fills, one receiver per address family, and a
 * timeout checker. The sender gives each request a 16-bit sequence number and records it in
 * pendingPackets before transmitting. A reply handler or the timeout loop later removes that
 * entry, and only the one whose TryRemove succeeds reports it. pendingSignal wakes the timeout
 * loop when a new deadline appears or when Stop runs. ThreadPrioritySetter must be set before
 * Start, because three of the tasks call it first.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.PacketGenerator;
using Seldevel.Settings;

#endregion

namespace IxdaRex {
    [Obsolete("This generator is unsupported, instead use IcmpSocketsPInvoke")]
    public class TemplateService : IPacketGenerator {
        public const string keywordsList = "IcmpSocketsManaged";
        /// <summary>
        /// In-flight requests keyed by sequence number. The sender adds an entry, and HandleReply
        /// or CheckTimeouts removes it; TryRemove lets only one of them report a given entry.
        /// </summary>
        private ConcurrentDictionary<ushort, PacketInformation> pendingPackets = new ConcurrentDictionary<ushort, PacketInformation>();
        private BlockingCollection<PacketInformation> sendQueue = new BlockingCollection<PacketInformation>();
        private CancellationTokenSource cancellationSource = new CancellationTokenSource();

        /// <summary>
        /// Last sequence number handed out. Only the send task touches it, so it needs no lock.
        /// </summary>
        private ushort sequenceNumber;

        private decimal packetsSent;
        private Socket ipv4Socket, ipv6Socket;
        private Action threadPrioritySetter;
        private readonly AutoResetEvent pendingSignal = new AutoResetEvent(false);
        private AutoResetEvent replySignal = new AutoResetEvent(false);
        private byte[] echoTemplate;
        private ushort identifier;
        private CancellationToken cancellationToken;
        private bool isStarted;

        public TemplateService() { }

        public decimal PacketsSent {
            get => packetsSent;
            set => packetsSent = value;
        }

        public Action ThreadPrioritySetter {
            get => threadPrioritySetter;
            set => threadPrioritySetter = value;
        }

        /// <summary>
        /// More than 10 queued requests counts as over-scheduled, for example 11 waiting in
        /// sendQueue.
        /// </summary>
        public bool IsOverScheduled => sendQueue.Count > 10;

        public event AspectAttribute ContextException;

        public event EventHandler<PacketInformation> OnPacketResponse;

        public void Start() {
            isStarted         = true;
            // CompleteAdding in Stop makes the old collection refuse further Add calls, so a
            // restart after Stop needs a fresh queue and a fresh token source.
            if (cancellationSource.IsCancellationRequested) {
                cancellationSource = new CancellationTokenSource();
                sendQueue          = new BlockingCollection<PacketInformation>();
            }
            cancellationToken = cancellationSource.Token;
            // The cast keeps only the low 16 bits of the process id in the default unchecked
            // context; for example, pid 70000 gives 4464. HandleReply drops replies whose
            // identifier differs.
            identifier        = (ushort) System.Diagnostics.Process.GetCurrentProcess().Id;
            echoTemplate      = new ToolbarSet.BookmarkDesigner {
                wrapperCount = ToolbarSet.FileToken.addressAvailable, dpe = 0, dpf = 0, addressAvailable = 0, dpg = ToolbarProvider.ReduceMethod(1)
            }.SplitSymbol();

            var thread = Task.Factory.StartNew(Ipv4ReceiveThread,  TaskCreationOptions.LongRunning);
            Task.Factory.StartNew(Ipv6ReceiveThread,  TaskCreationOptions.LongRunning);
            Task.Factory.StartNew(SendThread,  TaskCreationOptions.LongRunning);
            var thread2 = Task.Factory.StartNew(TimeoutThread,  TaskCreationOptions.LongRunning);
        }

        public void EnsureStarted() {
            if (!isStarted) Start();
        }

        /// <summary>
        /// Without the isStarted guard, a second Stop would call CompleteAdding and Cancel again on
        /// already finished objects.
        /// </summary>
        public void Stop() {
            if (!isStarted) return;
            isStarted = false;
            sendQueue.CompleteAdding();
            cancellationSource.Cancel();
            // Releases CheckTimeouts if it is waiting with no deadline, so it can see the
            // cancellation and exit.
            pendingSignal.Set();
        }

        /// <summary>
        /// Each packet is checked and then queued before the next one is checked. If a later packet
        /// fails, the earlier packets in the same call are already queued.
        /// </summary>
        public void SendPackets(params PacketInformation[] packetRequests) {
            foreach (var packet in packetRequests) {
                switch (packet.TargetAddress.AddressFamily) {
                    // 28 bytes is the 20-byte IPv4 header plus the 8-byte ICMP header; SendIpv4
                    // pads the rest, so a size of 64 yields 36 payload bytes.
                    case AddressFamily.InterNetwork when packet.PacketSize < 28:
                        throw new ArgumentException(
                            $"Packet size must be at least {28} for {nameof(AddressFamily.InterNetwork)}");
                    case AddressFamily.InterNetwork:
                    case AddressFamily.InterNetworkV6:
                        break;
                    default:
                        throw new ArgumentException(
                            $"Only {nameof(AddressFamily.InterNetwork)} or {nameof(AddressFamily.InterNetworkV6)} addresses are supported; got {packet.TargetAddress.AddressFamily}");
                }

                sendQueue.Add(packet);
            }
        }

        /// <summary>
        /// Repeatedly fires every expired deadline and then sleeps until the earliest remaining
        /// one.
        /// </summary>
        private void CheckTimeouts() {
            Trace.WriteLine(string.Format("Thread started:  {0}", nameof(CheckTimeouts)));

            // Nothing ever sets this event, so waiting on it is a fixed 50 ms pause.
            var mreChecker = new ManualResetEventSlim();
            var token = cancellationToken;

            while (!token.IsCancellationRequested) {
                var      srcsToRemove = new List<ushort>();
                var now           = DateTime.UtcNow.Ticks;
                var nextTimeStamp = long.MaxValue;
                foreach (var packetRequest in pendingPackets)
                    if (packetRequest.Value.TimeoutTimestamp != 0) {
                        if (packetRequest.Value.TimeoutTimestamp <= now) {
                            srcsToRemove.Add(packetRequest.Key);

                            continue;
                        }

                        if (packetRequest.Value.TimeoutTimestamp < nextTimeStamp) {
                            nextTimeStamp = packetRequest.Value.TimeoutTimestamp;
                        }
                    }

                foreach (var ipToRemove in srcsToRemove)
                    if (pendingPackets.TryRemove(ipToRemove, out var entry)) {
                        entry.SetDidTimeout();

                        if (OnPacketResponse != null)
                            OnPacketResponse.Invoke(this, entry);
                    }

                if (nextTimeStamp > now) {
                    // With no pending deadline, the loop waits until a send or Stop signals.
                    if (nextTimeStamp == long.MaxValue)
                        pendingSignal.WaitOne();
                    else {
                        var difference = nextTimeStamp - now;
                        // Deadlines under 50 ms away get a flat 50 ms pause. A deadline 30 ms away
                        // is therefore reported about 20 ms late, while one 120 ms away is waited
                        // for exactly, or until a send wakes the loop.
                        if (difference < TimeSpan.TicksPerMillisecond * 50)
                            mreChecker.Wait(TimeSpan.FromTicks(TimeSpan.TicksPerMillisecond * 50));
                        else {
                            var timespan = TimeSpan.FromTicks(difference);
                            pendingSignal.WaitOne(timespan);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the ICMP type from the reply, finds the echo header that carries the identifier
        /// and sequence, and completes the matching pending request with the reply time and sender
        /// address.
        /// </summary>
        private void HandleReply(byte[] buffer, int length, IPAddress replyAddress) {
            // A raw ICMPv6 socket delivers no IPv6 header, so its ICMP header starts at 0.
            var isIPv6 = replyAddress.AddressFamily == AddressFamily.InterNetworkV6;
            try {
                var now = DateTime.UtcNow.Ticks;

                // An IPv4 raw or datagram receive includes the 20-byte IP header, so the ICMP type
                // sits at offset 20.
                var icmpStart = isIPv6 ? 0 : 20;
                var icmpType = buffer[icmpStart];
                var icmpSubCode = buffer[icmpStart + 1];

                int payloadStart;
                // An echo reply carries its own identifier and sequence; a time exceeded reply
                // quotes our request after its 8-byte ICMP header and the quoted IP header (20
                // bytes for IPv4, 40 for IPv6).
                if (icmpType == (isIPv6 ? (byte) ToolbarSet.StoreInfo.previousId : (byte) ToolbarSet.FileToken.wrapperCount))
                    payloadStart = icmpStart;
                else if (icmpType == (isIPv6 ? (byte) ToolbarSet.StoreInfo.lockDisposed : (byte) ToolbarSet.FileToken.fontCache))
                    payloadStart = icmpStart + (isIPv6 ? ToolbarSet.containerList : ToolbarSet.lockDisposed);
                else
                    return;

                // The identifier and sequence are read with BitConverter in host byte order, the
                // same way they were written into the request.
                var replyIdentifier = BitConverter.ToUInt16(buffer, payloadStart + 4);
                var sequence = BitConverter.ToUInt16(buffer, payloadStart + 6);

                // Replies to other processes' pings reach the same socket; this filters them out.
                if (replyIdentifier != identifier) return;

                // A missing entry means the request already timed out or was answered, and the
                // reply is dropped.
                if (pendingPackets.TryRemove(sequence, out var entry)) {
                    entry.SetDidReplyAtTimestamp(now);
                    entry.SetReplyAddress(replyAddress);
                    OnPacketResponse.Invoke(this, entry);
                }
            } catch (Exception exception) {
                // Any failure here, such as an index past a short buffer, is routed to
                // ContextException instead of ending the receive loop.
                ContextException.Invoke(exception, null);
            }
        }

        /// <summary>
        /// Runs on the send task. It opens the two sending sockets and then sends queued requests
        /// one at a time until Stop completes the queue.
        /// </summary>
        private void SendLoop() {
            ipv4Socket = CreateIpv4Socket();
            ipv4Socket.Blocking = true;
            // Without IPv6 on the machine IPv4 probes still go out; IPv6 probes then time out.
            try {
                ipv6Socket = CreateIpv6Socket();
                ipv6Socket.Blocking = true;
            } catch (Exception) { }

            try {
                // Blocks while the queue is empty. Enumeration ends once CompleteAdding has been
                // called and the queue is drained.
                foreach (var packet in sendQueue.GetConsumingEnumerable()) {
                    ushort seq;
                    // Sequence numbers run from 1 to 65535. After 65535 the counter resets to 0,
                    // so the next request gets 1 again and 0 is never used.
                    unchecked {
                        seq = ++sequenceNumber;
                    }

                    if (sequenceNumber == ushort.MaxValue) sequenceNumber = 0;

                    switch (packet.TargetAddress.AddressFamily) {
                        case AddressFamily.InterNetwork:
                            SendIpv4( packet, seq);
                            break;
                        case AddressFamily.InterNetworkV6:
                            SendIpv6( packet, seq);
                            break;
                        default:
                            ContextException?.Invoke(new Exception(
                                $"Invalid packet send request family in {nameof(SendLoop)}; got {packet.TargetAddress.AddressFamily}"), null);
                            break;
                    }
                }
            } catch (OperationCanceledException) { }
        }

        /// <summary>
        /// Listens for replies on its own IPv4 socket and passes each datagram, with the sender
        /// address, to HandleReply.
        /// </summary>
        private void ReceiveIpv4() {
            var socket = CreateIpv4Socket();

            // Binding to any address with port 0 lets the socket receive ICMP arriving on every
            // local interface.
            socket.Bind(new IPEndPoint(IPAddress.Any, 0));

            EndPoint ep = new IPEndPoint(IPAddress.None, 0);
            var valueReadBuffer = ToolbarProvider.ReduceMethod(1024);
            var token = cancellationToken;

            // The token is checked only between receives, so the loop ends after the next datagram
            // following Stop.
            while (!token.IsCancellationRequested) {
                var received = socket.ReceiveFrom(valueReadBuffer, ref ep);
                HandleReply(valueReadBuffer, received, ((IPEndPoint) ep).Address);
            }
        }

        private void ReceiveIpv6() {
            var socket = CreateIpv6Socket();

            socket.Bind(new IPEndPoint(IPAddress.IPv6Any, 0));

            EndPoint     ep              = new IPEndPoint(IPAddress.IPv6Any, 0);
            var valueReadBuffer = ToolbarProvider.ReduceMethod(1024);
            var token = cancellationToken;

            while (!token.IsCancellationRequested) {
                var received = socket.ReceiveFrom(valueReadBuffer, ref ep);
                HandleReply(valueReadBuffer, received, ((IPEndPoint) ep).Address);
            }
        }

        /// <summary>
        /// Evaluated once per process. The file exists on Linux kernels that offer unprivileged
        /// ping sockets.
        /// </summary>
        private static readonly bool LinuxPingSockets = System.IO.File.Exists("/proc/sys/net/ipv4/ping_group_range");

        /// <summary>
        /// Tries a datagram ICMP socket, then a raw one. A raw socket failure is reported and
        /// rethrown, so the caller gets no socket.
        /// </summary>
        private Socket CreateIpv4Socket() {
            try {
                // A Linux ping socket hides time exceeded replies, so Linux goes straight to raw.
                if (!LinuxPingSockets) try {
                    return new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Icmp);
                } catch (SocketException) { }

                try {
                    return new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.Icmp);
                } catch (SocketException sExc) {
                    ContextException.Invoke(sExc, null);
                    throw;
                }
            } catch (Exception exc) {
                ContextException.Invoke(exc, null);
                throw;
            }
        }

        private Socket CreateIpv6Socket() {
            try {
                // A Linux ping socket hides time exceeded replies, so Linux goes straight to raw.
                if (!LinuxPingSockets) try {
                    return new Socket(AddressFamily.InterNetworkV6, SocketType.Dgram, ProtocolType.IcmpV6);
                } catch (SocketException) { }

                try {
                    return new Socket(AddressFamily.InterNetworkV6, SocketType.Raw, ProtocolType.IcmpV6);
                } catch (SocketException sExc) {
                    ContextException.Invoke(sExc, null);
                    throw;
                }
            } catch (Exception exc) {
                ContextException.Invoke(exc, null);
                throw;
            }
        }

        /// <summary>
        /// Builds an echo request carrying the process identifier and this sequence number,
        /// registers it as pending, and sends it with TTL set to the packet's hop.
        /// </summary>
        private void SendIpv4(PacketInformation packet, ushort sequence) {
            var fuller = new ToolbarSet.BookmarkDesigner {
                wrapperCount = ToolbarSet.FileToken.addressAvailable,
                dpe = 0,
                dpf = identifier,
                addressAvailable = sequence,
                dpg = Enumerable.Repeat((byte) 0x20, packet.PacketSize - 28).ToArray()
            };

            var requestBuffer = fuller.SplitSymbol();

            // Registering before SendTo means a reply that arrives immediately still finds its
            // entry.
            if (!pendingPackets.TryAdd(sequence, packet)) {
                ContextException?.Invoke(new Exception($"An entry already existed for #{sequence}"), packet.CollectorID);
                return;
            }


            try {
                // TTL is set on the shared socket per packet. Only the send task calls this, so
                // the value cannot change between this line and SendTo.
                ipv4Socket.Ttl = (short) packet.Hop;

                // SetSentNow comes before SendTo. A SocketException during the send then leaves a
                // pending entry with a deadline, and it is reported as a timeout.
                packet.SetSentNow();
                // The deadline exists only once sent, so the timeout loop is woken now.
                pendingSignal.Set();
                var sent = ipv4Socket.SendTo(requestBuffer, new IPEndPoint(packet.TargetAddress, 0));
            } catch (SocketException) {
            } catch (Exception exc) {
                ContextException.Invoke(exc,  packet.CollectorID);
            }
        }

        /// <summary>
        /// Builds the IPv6 echo request, with the payload length taken as PacketSize minus 48 (a
        /// 40-byte IPv6 header plus an 8-byte ICMPv6 header), and sends it. Every failure,
        /// including a duplicate sequence, goes to ContextException with the packet's CollectorID.
        /// </summary>
        private void SendIpv6(PacketInformation packet, ushort sequence) {
            try {
                var cmpBuilder = new ToolbarSet.DeploymentList {
                    wrapperCount = ToolbarSet.StoreInfo.activeVersion,
                    dpb = 0,
                    addressAvailable = identifier,
                    lockDisposed = sequence,
                    dpd = DockingPaneLoader.UncheckGroup(packet.PacketSize - 48, packet.Cargo)
                };

                var requestBuffer = cmpBuilder.SplitSymbol();

                if (!pendingPackets.TryAdd(sequence, packet))
                    throw new Exception($"An entry already existed for #{sequence}");

                // ipv6Socket is null when CreateIpv6Socket failed in SendLoop. The exception this
                // raises is caught below.
                ipv6Socket.Ttl = (short) packet.Hop;

                packet.SetSentNow();
                pendingSignal.Set();
                var sent = ipv6Socket.SendTo(requestBuffer, new IPEndPoint(packet.TargetAddress, 0));
            } catch (Exception exc) {
                ContextException.Invoke(exc,  packet.CollectorID);
            }
        }

        /// <summary>
        /// Applies the caller-supplied priority to the task's thread before it enters the receive
        /// loop.
        /// </summary>
        private void Ipv4ReceiveThread() {
            ThreadPrioritySetter();

            ReceiveIpv4();
        }

        private void Ipv6ReceiveThread() {
            ThreadPrioritySetter();

            ReceiveIpv6();
        }

        private void SendThread() {
            ThreadPrioritySetter();

            SendLoop();
        }

        /// <summary>
        /// The timeout task does not call ThreadPrioritySetter and runs at the task's default
        /// priority.
        /// </summary>
        private void TimeoutThread() {
            CheckTimeouts();
        }

        /// <summary>
        /// Holds a receive timestamp, buffer and sender endpoint. Each value is set only in the
        /// constructor.
        /// </summary>
        private class ReceivedPacket {
            private long timestamp;
            private byte[] buffer;
            private EndPoint endPoint;

            public ReceivedPacket(long timestamp, EndPoint endPoint, byte[] buffer) {
                Timestamp = timestamp;
                Buffer = buffer;
                EndPoint = endPoint;
            }

            public long Timestamp {
                get => timestamp;
                private set => timestamp = value;
            }

            public byte[] Buffer {
                get => buffer;
                private set => buffer = value;
            }

            public EndPoint EndPoint {
                get => endPoint;
                private set => endPoint = value;
            }
        }
    }

    public class TreeNodeCollection : SettingsBase, IPacketGeneratorSettings { }
}
