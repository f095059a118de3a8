/*
 * Sends ICMP echo probes over IPv4 and ICMPv6 and matches each reply or timeout back to its
 * PacketInformation. Callers queue probes with SendPackets. One sender task drains the queue,
 * stamps each probe with the process identifier and a rolling sequence number, and records it in
 * outstandingPackets before sending. Two receiver tasks parse incoming ICMP, and a watcher task
 * expires overdue entries. Whichever of receiver or watcher removes an entry first reports it once
 * through OnPacketResponse. Start must run before sending; Stop completes the queue, cancels the
 * token and wakes the watcher.
 */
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

namespace IxdaRex
{
	[Obsolete("This generator is unsupported, instead use IcmpSocketsPInvoke")]
	public class NodeConverter : IPacketGenerator
	{
		public const string nameID = "IcmpSocketsManaged";

		private decimal packetsSent;

		public decimal PacketsSent {
			get { return packetsSent; }
			set { packetsSent = value; }
		}

		private Action threadPrioritySetter;

		public Action ThreadPrioritySetter {
			get {
				return threadPrioritySetter;
			}
			set {
				threadPrioritySetter = value;
			}
		}

		/// <summary>
		/// True once more than 10 probes are queued and still waiting for the sender.
		/// </summary>
		public bool IsOverScheduled {
			get {
				return pendingPackets.Count > 10;
			}
		}

		/// <summary>
		/// Incremented by the sender task only, so it needs no locking.
		/// </summary>
		private ushort sequenceNumber = 0;
		/// <summary>
		/// Filled in by Start and compared against every reply.
		/// </summary>
		private ushort identifier;

		private BlockingCollection<PacketInformation> pendingPackets = new BlockingCollection<PacketInformation>();
		/// <summary>
		/// Keyed by sequence number; holds each probe from just before it is sent until a reply or
		/// timeout removes it.
		/// </summary>
		private readonly ConcurrentDictionary<ushort, PacketInformation> outstandingPackets = new ConcurrentDictionary<ushort, PacketInformation>();

		private EditorFactory contextException;

		public event EditorFactory ContextException {
			// Lock-free subscribe: the combined delegate is only stored if the field still holds
			// the value it was built from, otherwise the loop retries with the newer value.
			add {
				EditorFactory current = contextException;
				EditorFactory previous;

				do {
					previous = current;
					EditorFactory combined = (EditorFactory)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange<EditorFactory>(ref contextException, combined, previous);
				} while (current != previous);
			}


			// Same compare-and-swap retry as add, so concurrent unsubscribes never lose each
			// other's changes.
			remove {
				EditorFactory current = contextException;
				EditorFactory previous;

				do {
					previous = current;
					EditorFactory remaining = (EditorFactory)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange<EditorFactory>(ref contextException, remaining, previous);
				} while (current != previous);
			}
		}


		private EventHandler<PacketInformation> packetResponse;

		public event EventHandler<PacketInformation> OnPacketResponse {
			// Same lock-free compare-and-swap pattern as ContextException.
			add {
				EventHandler<PacketInformation> current = packetResponse;
				EventHandler<PacketInformation> previous;

				do {
					previous = current;
					EventHandler<PacketInformation> combined = (EventHandler<PacketInformation>)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange<EventHandler<PacketInformation>>(ref packetResponse, combined, previous);
				} while (current != previous);
			}


			remove {
				EventHandler<PacketInformation> current = packetResponse;
				EventHandler<PacketInformation> previous;

				do {
					previous = current;
					EventHandler<PacketInformation> remaining = (EventHandler<PacketInformation>)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange<EventHandler<PacketInformation>>(ref packetResponse, remaining, previous);
				} while (current != previous);
			}
		}


		private class ReceivedPacket
		{
			public ReceivedPacket(long timestamp, EndPoint endPoint, byte[] buffer)
			{
				Timestamp = timestamp;

				Buffer = buffer;
				EndPoint = endPoint;
			}

			private long timestamp;
			public long Timestamp {
				get {
					return timestamp;
				}

				private set {
					timestamp = value;
				}
			}

			private byte[] buffer;
			public byte[] Buffer {
				get {
					return buffer;
				}

				private set {
					buffer = value;
				}
			}

			private EndPoint endPoint;
			public EndPoint EndPoint {
				get {
					return endPoint;
				}

				private set {
					endPoint = value;
				}
			}
		}

		private CancellationToken cancellationToken;
		private CancellationTokenSource cancellationSource = new CancellationTokenSource();
		private readonly AutoResetEvent timeoutSignal = new AutoResetEvent(false);

		private AutoResetEvent replySignal = new AutoResetEvent(false);

		private Socket socketV4;
		private Socket socketV6;

		private byte[] echoTemplate;

		private bool started = false;

		/// <summary>
		/// A previous Stop leaves the queue marked complete and the token source cancelled, so both
		/// are replaced here to make a restart possible.
		/// </summary>
		public void Start()
		{
			started = true;

			if (pendingPackets.IsAddingCompleted)
				pendingPackets = new BlockingCollection<PacketInformation>();
			if (cancellationSource.IsCancellationRequested)
				cancellationSource = new CancellationTokenSource();

			cancellationToken = cancellationSource.Token;

			// The cast keeps only the low 16 bits of the process id, e.g. 70000 becomes 4464.
			identifier = (ushort)Process.GetCurrentProcess().Id;

			const QueueSerializer.AddinEditor MessageType = QueueSerializer.AddinEditor.fontHandle;

			echoTemplate = new QueueSerializer.SolutionList() { nameID = MessageType, dnt = 0, dnu = 0, fontHandle = 0, dnv = BitmapQueue.PublishIcon(1) }.PublishIcon();

			// Each loop blocks for long periods, so each gets a long-running task rather than a
			// pooled thread.
			Task v4Receiver = Task.Factory.StartNew(RunV4Receiver, TaskCreationOptions.LongRunning);
			Task v6Receiver = Task.Factory.StartNew(RunV6Receiver, TaskCreationOptions.LongRunning);
			Task sender = Task.Factory.StartNew(RunSender, TaskCreationOptions.LongRunning);
			Task timeoutWatcher = Task.Factory.StartNew(RunTimeoutWatcher, TaskCreationOptions.LongRunning);
		}

		public void EnsureStarted()
		{
			if (!started)
				Start();
		}

		/// <summary>
		/// CompleteAdding lets the sender's consuming loop end after the queue drains. Setting
		/// timeoutSignal wakes a watcher that is waiting with no deadline, so it can notice the
		/// cancellation.
		/// </summary>
		public void Stop()
		{
			if (!started)
				return;

			started = false;

			pendingPackets.CompleteAdding();
			cancellationSource.Cancel();

			_ = timeoutSignal.Set();
		}

		/// <summary>
		/// Each probe is checked before it is queued, so a rejected probe throws here on the
		/// caller's thread and never reaches the sender. Probes earlier in the same array stay
		/// queued.
		/// </summary>
		public void SendPackets(params PacketInformation[] packetRequests)
		{
			foreach (PacketInformation packet in packetRequests)
			{
				switch (packet.TargetAddress.AddressFamily)
				{
					case AddressFamily.InterNetwork:
						// SendV4 pads the payload to PacketSize - 28 bytes, so anything below 28
						// would give a negative payload length.
						if (packet.PacketSize < 28)
							throw new ArgumentException(string.Format(ConfigSet.PublishIcon(43439), (short)28));
						break;

					case AddressFamily.InterNetworkV6:
						break;

					default:
						throw new ArgumentException(ConfigSet.PublishIcon(43520) + packet.TargetAddress.AddressFamily + ConfigSet.PublishIcon(43531));
				}

				pendingPackets.Add(packet);
			}
		}

		private void WatchTimeouts()
		{
			Bookmark.PublishIcon(string.Format(ConfigSet.PublishIcon(43560), ConfigSet.PublishIcon(43599)));

			ManualResetEventSlim shuttingDown = new ManualResetEventSlim();

			// The token is copied once, so a restart that swaps the token source does not affect
			// this running loop.
			CancellationToken token = cancellationToken;

			while (!token.IsCancellationRequested)
			{
				List<ushort> expired = new List<ushort>();

				long now = DomainInvoker.PublishIcon();

				long nextExpireTime = long.MaxValue;

				foreach (KeyValuePair<ushort, PacketInformation> kv in outstandingPackets)
				{
					long timeout = kv.Value.TimeoutTimestamp;

					// A zero deadline means the probe never times out.
					if (timeout == 0)
						continue;

					if (timeout <= now)
						expired.Add(kv.Key);
					else if (timeout < nextExpireTime)
						nextExpireTime = timeout;
				}

				foreach (ushort key in expired)
				{
					// TryRemove can lose to HandleReply removing the same sequence; only the
					// winner reports, so each probe is reported once.
					if (outstandingPackets.TryRemove(key, out PacketInformation packet))
					{
						packet.SetDidTimeout();

						packetResponse?.Invoke(this, packet);
					}
				}

				if (nextExpireTime <= now)
					continue;

				// With no deadlines pending, the watcher sleeps until a send or Stop sets
				// timeoutSignal.
				if (nextExpireTime == long.MaxValue)
				{
					_ = timeoutSignal.WaitOne();
					continue;
				}

				// wait for top expire time or signal
				long waitFor = nextExpireTime - now; // ticks to wait

				// For example, a 300000-tick gap waits a flat 50 ms. A 2000000-tick gap waits up
				// to 200 ms on timeoutSignal, which a new send can cut short.
				if (waitFor < 500000) //is T < 50ms round up
				{
					_ = shuttingDown.Wait(TimeSpan.FromTicks(500000));
					continue;
				}

				TimeSpan ts = TimeSpan.FromTicks(waitFor);

				_ = timeoutSignal.WaitOne(ts);
			}
		}

		/// <summary>
		/// Runs on a receiver task. Any parse error, such as a buffer too short for the offsets
		/// used, is routed to ContextException.
		/// </summary>
		private void HandleReply(byte[] buffer, int length, IPAddress source)
		{
			AddressFamily family = source.AddressFamily;

			try
			{
				long now = DomainInvoker.PublishIcon();

				// The IPv4 receive buffer starts with the 20-byte IPv4 header, so the ICMP type is at
				// byte 20 and the code at byte 21; an ICMPv6 socket delivers no IPv6 header, so
				// there they are bytes 0 and 1.
				short icmpStart = (short)(family == AddressFamily.InterNetworkV6 ? 0 : 20);
				QueueSerializer.AddinEditor type = (QueueSerializer.AddinEditor)buffer[icmpStart];

				byte code = buffer[icmpStart + 1];

				short headerOffset;
				switch (type)
				{
					case 0:
					case (QueueSerializer.AddinEditor)129 when family == AddressFamily.InterNetworkV6:
						// For an echo reply (ICMPv6 type 129) the ICMP header starts at icmpStart,
						// putting the identifier at 24 and the sequence at 26 for IPv4, 4 and 6 for
						// IPv6.
						headerOffset = icmpStart;
						break;

					case QueueSerializer.AddinEditor.firstUserData:
					case (QueueSerializer.AddinEditor)3 when family == AddressFamily.InterNetworkV6:
						// For the other accepted type (ICMPv6 time exceeded, type 3) the identifier
						// and sequence come from the quoted original probe: 20 outer IP + 8 ICMP +
						// 20 quoted IP header = 48, or 8 ICMPv6 + 40 quoted IPv6 header = 48.
						headerOffset = 48;
						break;

					// All other ICMP types are ignored.
					default:
						return;
				}

				ushort replyIdentifier = BitConverter.ToUInt16(buffer, headerOffset + 4);
				ushort sequence = BitConverter.ToUInt16(buffer, headerOffset + 6);

				// Drops ICMP traffic whose identifier differs from this instance's, such as
				// replies to other processes' pings.
				if (replyIdentifier != identifier)
					return;

				// If the watcher already timed this sequence out, nothing is found and the late
				// reply is dropped.
				if (outstandingPackets.TryRemove(sequence, out PacketInformation packet))
				{
					packet.SetDidReplyAtTimestamp(now);
					packet.SetReplyAddress(source);
					packetResponse.Invoke(this, packet);
				}
			}
			catch (Exception error)
			{
				contextException.Invoke(error, DeploymentEditor.nameID);
			}
		}

		private void SendQueued()
		{
			// The send sockets are created on the sender task and are used only by SendV4 and
			// SendV6.
			socketV4 = CreateV4Socket();
			socketV4.Blocking = true;

			socketV6 = CreateV6Socket();
			socketV6.Blocking = true;

			try
			{
				// Blocks while the queue is empty and finishes once Stop has completed adding and
				// the remaining items are sent.
				foreach (PacketInformation packet in pendingPackets.GetConsumingEnumerable())
				{
					// Sequence numbers run 1 to 65535. After 65535 the counter resets to 0, so the
					// next probe gets 1 and 0 is never used.
					ushort localID = ++sequenceNumber;
					if (sequenceNumber == 65535)
						sequenceNumber = 0;

					switch (packet.TargetAddress.AddressFamily)
					{
						case AddressFamily.InterNetwork:
							SendV4(packet, localID);
							break;
						case AddressFamily.InterNetworkV6:
							SendV6(packet, localID);
							break;
						default:
							contextException?.Invoke(new Exception(string.Format(ConfigSet.PublishIcon(43636), packet.TargetAddress.AddressFamily)), DeploymentEditor.nameID);
							break;
					}
				}
			}
			catch (OperationCanceledException) { }
		}

		private void ReceiveV4()
		{
			Socket socket = CreateV4Socket();

			// Bound to any local address so the socket sees ICMP arriving on every interface.
			socket.Bind(new IPEndPoint(IPAddress.Any, 0));

			EndPoint remoteEP = new IPEndPoint(IPAddress.None, 0);

			byte[] buffer = BitmapQueue.PublishIcon(1024);

			CancellationToken token = cancellationToken;

			// The token is only checked after ReceiveFrom returns, so the loop ends at the first
			// packet received after cancellation.
			while (!token.IsCancellationRequested)
			{
				int length = socket.ReceiveFrom(buffer, ref remoteEP);

				HandleReply(buffer, length, PluginLayout.PublishIcon(remoteEP).Address);
			}
		}

		private void ReceiveV6()
		{
			Socket socket = CreateV6Socket();

			// The IPv6 counterpart of ReceiveV4, feeding the same HandleReply.
			socket.Bind(new IPEndPoint(IPAddress.IPv6Any, 0));

			EndPoint remoteEP = new IPEndPoint(IPAddress.IPv6Any, 0);

			byte[] buffer = BitmapQueue.PublishIcon(1024);

			CancellationToken token = cancellationToken;

			while (!token.IsCancellationRequested)
			{
				int length = socket.ReceiveFrom(buffer, ref remoteEP);

				HandleReply(buffer, length, PluginLayout.PublishIcon(remoteEP).Address);
			}
		}

		/// <summary>
		/// Tries a datagram ICMP socket first and falls back to a raw socket if that throws a
		/// SocketException. A failure of the raw attempt is reported through ContextException and
		/// rethrown.
		/// </summary>
		private Socket CreateV4Socket()
		{
			try
			{
				try
				{
					return new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Icmp);
				}
				catch (SocketException)
				{
				}

				try
				{
					return new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.Icmp);
				}
				catch (SocketException socketError)
				{
					contextException.Invoke(socketError, DeploymentEditor.nameID);
					throw socketError;
				}
			}
			catch (Exception error)
			{
				contextException.Invoke(error, DeploymentEditor.nameID);
				throw error;
			}
		}

		private Socket CreateV6Socket()
		{
			try
			{
				try
				{
					return new Socket(AddressFamily.InterNetworkV6, SocketType.Dgram, ProtocolType.IcmpV6);
				}
				catch (SocketException)
				{
				}

				try
				{
					return new Socket(AddressFamily.InterNetworkV6, SocketType.Raw, ProtocolType.IcmpV6);
				}
				catch (SocketException socketError)
				{
					contextException.Invoke(socketError, DeploymentEditor.nameID);
					throw socketError;
				}
			}
			catch (Exception error)
			{
				contextException.Invoke(error, DeploymentEditor.nameID);
				throw error;
			}
		}

		private void SendV4(PacketInformation packet, ushort sequence)
		{
			QueueSerializer.SolutionList message = new QueueSerializer.SolutionList() { nameID = QueueSerializer.AddinEditor.fontHandle, dnt = 0, dnu = identifier, fontHandle = sequence, dnv = Enumerable.Repeat<byte>(32, packet.PacketSize - 28).ToArray() };

			byte[] data = message.PublishIcon();

			// A sequence still outstanding after the counter wraps cannot be tracked twice, so the
			// probe is reported and not sent.
			if (!outstandingPackets.TryAdd(sequence, packet))
			{
				contextException?.Invoke(new Exception(ConfigSet.PublishIcon(43703)), packet.CollectorID);
				return;
			}

			// Wakes the watcher so it recomputes its wait with this probe's deadline.
			_ = timeoutSignal.Set();

			try
			{
				// Setting the TTL from Hop lets a probe expire en route, and HandleReply then
				// matches the resulting time-exceeded message through its quoted header.
				socketV4.Ttl = (short)packet.Hop;
				packet.SetSentNow();
				int sent = socketV4.SendTo(data, new IPEndPoint(packet.TargetAddress, 0));
			}
			catch (SocketException socketError)
			{
				// A SocketException is not reported, and the probe stays outstanding until the
				// watcher times it out.
				_ = socketError.SocketErrorCode;
			}
			catch (Exception error)
			{
				contextException.Invoke(error, packet.CollectorID);
			}
		}

		private void SendV6(PacketInformation packet, ushort sequence)
		{
			const QueueSerializer.TextFileDesigner MessageType = QueueSerializer.TextFileDesigner.reasonSet;

			try
			{
				byte[] data = new QueueSerializer.StubTable { nameID = MessageType, dnq = 0, fontHandle = identifier, currentContainer = sequence, dns = ResourceInvoker.ResolvePlugin(packet.PacketSize - 48, packet.Cargo) }.PublishIcon();

				// Unlike SendV4, a duplicate sequence here throws and is reported through the
				// catch below.
				if (!outstandingPackets.TryAdd(sequence, packet))
					throw new Exception(ConfigSet.PublishIcon(43703));

				_ = timeoutSignal.Set();

				socketV6.Ttl = (short)packet.Hop;
				packet.SetSentNow();
				socketV6.SendTo(data, new IPEndPoint(packet.TargetAddress, 0));
			}
			catch (Exception error)
			{
				contextException.Invoke(error, packet.CollectorID);
			}
		}

		private void RunV4Receiver()
		{
			// Runs on the worker thread itself, so the caller can adjust that thread's priority
			// before the loop starts.
			ThreadPrioritySetter.Invoke();

			ReceiveV4();
		}

		private void RunV6Receiver()
		{
			ThreadPrioritySetter.Invoke();

			ReceiveV6();
		}

		private void RunSender()
		{
			ThreadPrioritySetter.Invoke();

			SendQueued();
		}

		private void RunTimeoutWatcher()
		{
			WatchTimeouts();
		}
	}
}
