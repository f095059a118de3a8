using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace IxdaRex {
	/// <summary>
	/// The socket calls of the UDP generator (IconTable): events to wait on, the outgoing interface
	/// of a target, and the ICMP errors its probes draw. Windows hands those errors to the UDP
	/// socket as a connection reset carrying the sender and the probe's port; Linux does not, so
	/// one raw ICMP socket reads the time-exceeded and unreachable messages, matches the quoted UDP
	/// header's source port to the probing socket and queues them there, where BuildQueue hands
	/// them out the same way. IPv4 only: a raw ICMPv6 listener is not here.
	/// </summary>
	internal static class UdpErrorSockets {
		const int SocketError = -1;
		const uint WaitTimeout = 258;

		class ErrorQueue {
			public ManualResetEvent Event;
			public ConcurrentQueue<Tuple<IPAddress, ushort>> Errors = new ConcurrentQueue<Tuple<IPAddress, ushort>>();
		}

		static readonly ConcurrentDictionary<IntPtr, ManualResetEvent> events = new ConcurrentDictionary<IntPtr, ManualResetEvent>();
		static readonly ConcurrentDictionary<int, ErrorQueue> queues = new ConcurrentDictionary<int, ErrorQueue>();
		static Socket icmpListener;

		[ThreadStatic]
		static int lastError;

		/// <summary>Creates an event, not signalled.</summary>
		public static IntPtr OpenSelection() {
			var created = new ManualResetEvent(false);
			events[created.Handle] = created;
			return created.Handle;
		}

		/// <summary>Signals an event.</summary>
		public static bool ViewResource(IntPtr handle) {
			return events[handle].Set();
		}

		/// <summary>Resets an event.</summary>
		public static bool CheckTextFile(IntPtr handle) {
			return events[handle].Reset();
		}

		/// <summary>Waits for any of the events; returns its index, or 258 when the wait timed out.</summary>
		public static uint SavePlugin(uint count, IntPtr[] handles, int waitAll, uint timeoutMilliseconds, int alertable) {
			var waitOn = handles.Take((int)count).Select(handle => (WaitHandle)events[handle]).ToArray();
			int index = WaitHandle.WaitAny(waitOn, (int)timeoutMilliseconds);
			return index == WaitHandle.WaitTimeout ? WaitTimeout : (uint)index;
		}

		/// <summary>The error code of this thread's last BuildQueue.</summary>
		public static int EditReference() {
			return lastError;
		}

		/// <summary>
		/// Takes the next ICMP error queued for the socket: the router or host that sent it and the
		/// destination port of the probe it quotes, with ConnectionReset as the error code; with none
		/// queued, WouldBlock.
		/// </summary>
		public static int BuildQueue(Socket socket, byte[] buffer, out IPAddress remoteAddress, out ushort remotePort) {
			ErrorQueue queue;
			Tuple<IPAddress, ushort> error;
			if (queues.TryGetValue(((IPEndPoint)socket.LocalEndPoint).Port, out queue) && queue.Errors.TryDequeue(out error)) {
				remoteAddress = error.Item1;
				remotePort = error.Item2;
				lastError = (int)System.Net.Sockets.SocketError.ConnectionReset;
			} else {
				remoteAddress = null;
				remotePort = 0;
				lastError = (int)System.Net.Sockets.SocketError.WouldBlock;
			}
			return SocketError;
		}

		/// <summary>The interface the route to the target leaves by.</summary>
		public static NetworkInterface RebuildMenuItem(IPAddress target) {
			IPAddress local = LocalAddressFor(target);
			return NetworkInterface.GetAllNetworkInterfaces().First(nic => nic.GetIPProperties().UnicastAddresses.Any(address => address.Address.Equals(local)));
		}

		/// <summary>The source address the machine picks for the target.</summary>
		public static IPAddress LocalAddressFor(IPAddress target) {
			using (var probe = new Socket(target.AddressFamily, SocketType.Dgram, ProtocolType.Udp)) {
				probe.Connect(new IPEndPoint(target, 9));
				return ((IPEndPoint)probe.LocalEndPoint).Address;
			}
		}

		/// <summary>
		/// Creates the event that is signalled when an ICMP error for the bound socket arrives, and
		/// starts the ICMP listener on first use.
		/// </summary>
		public static IntPtr EventSelect(Socket socket) {
			var queue = new ErrorQueue();
			IntPtr handle = OpenSelection();
			queue.Event = events[handle];
			queues[((IPEndPoint)socket.LocalEndPoint).Port] = queue;
			if (socket.AddressFamily == AddressFamily.InterNetwork) {
				lock (queues) {
					if (icmpListener == null) {
						icmpListener = new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.Icmp);
						icmpListener.Bind(new IPEndPoint(IPAddress.Any, 0));
						new Thread(Listen) { IsBackground = true, Name = "UDP probe ICMP errors" }.Start();
					}
				}
			}
			return handle;
		}

		static void Listen() {
			var buffer = new byte[1500];
			while (true) {
				EndPoint from = new IPEndPoint(IPAddress.Any, 0);
				int read = icmpListener.ReceiveFrom(buffer, ref from);
				int icmp = (buffer[0] & 0x0f) * 4;
				// Time exceeded (11) or destination unreachable (3), quoting an IPv4 UDP header.
				if (read < icmp + 8 + 20 + 4 || (buffer[icmp] != 11 && buffer[icmp] != 3) || buffer[icmp + 8 + 9] != (byte)ProtocolType.Udp)
					continue;
				int udp = icmp + 8 + (buffer[icmp + 8] & 0x0f) * 4;
				if (read < udp + 4)
					continue;
				int sourcePort = buffer[udp] << 8 | buffer[udp + 1];
				ushort destinationPort = (ushort)(buffer[udp + 2] << 8 | buffer[udp + 3]);
				ErrorQueue queue;
				if (queues.TryGetValue(sourcePort, out queue)) {
					queue.Errors.Enqueue(Tuple.Create(((IPEndPoint)from).Address, destinationPort));
					queue.Event.Set();
				}
			}
		}
	}
}
