using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.PacketGenerator;

namespace IxdaRex {
	public partial class IconTable : IPacketGenerator {

		/// <summary>
		/// Identifier for this generator; the value is kept as is because other code may look
		/// generators up by it.
		/// </summary>
		public const string GeneratorName = "WindowsUdp";

		/// <summary>
		/// Milliseconds each receive wait blocks before looping, so cancellation is noticed within
		/// about this long.
		/// </summary>
		private const uint ReceiveWaitTimeout = 350;
		/// <summary>
		/// Result code the wait returns when no handle was signalled within ReceiveWaitTimeout.
		/// </summary>
		private const uint WaitTimeoutResult = 258;
		private const SocketError ErrorNotLocked = (SocketError)158;
		/// <summary>
		/// Header sizes are subtracted from PacketSize in SendPacket so that PacketSize covers the
		/// whole IP datagram.
		/// </summary>
		private const int IPv4HeaderSize = 20;
		private const int IPv6HeaderSize = 40;
		private const int UdpHeaderSize = 8;
		
		private decimal pps;
		private Action ThreadSetterPriority;
		
		private AspectAttribute exceptionCallback;
		private EventHandler<PacketInformation> packetResponseCB;
		private BlockingCollection<PacketInformation> packetRequestsCollection;
		private bool isRunning;
		private CancellationTokenSource cancel;
		private AutoResetEvent trigger;
		private ConcurrentDictionary<PacketInformation, ActionTable> responseSocketMapping;
		private Dictionary<String, StubService> protocolStubs;
		private IntPtr receiveWsaEvent;

		public IconTable() {
		}

		public decimal PacketsSent {
			get { return pps; }
			set {
				pps = value;
			}
		}
		/// <summary>
		/// Sets the priority of the calling thread.
		/// </summary>
		public Action ThreadPrioritySetter {
			get { return ThreadSetterPriority; }
			set { ThreadSetterPriority = value; }
		}
		/// <summary>True if there is a huge amount of packets awaiting transmission.</summary>
		public bool IsOverScheduled {
			// More than 20 queued requests counts as overscheduled. Start must have run first,
			// since the collection is created there.
			get { return packetRequestsCollection.Count > 20; }
		}

		/// <summary>Triggered when an exception happens inside the worker threads.</summary>
		public event AspectAttribute ContextException {
			// The add and remove accessors swap the delegate with compare-and-exchange and retry
			// until no other thread changed it in between.
			add {
				AspectAttribute initial;
				AspectAttribute computed;
				do {
					initial = exceptionCallback;
					computed = (AspectAttribute)Delegate.Combine((Delegate)initial, (Delegate)value);
				} while (initial != Interlocked.CompareExchange<AspectAttribute>(ref exceptionCallback, computed, initial));
			}
			remove {
				AspectAttribute initial;
				AspectAttribute computed;
				do {
					initial = exceptionCallback;
					computed = (AspectAttribute)Delegate.Remove((Delegate)initial, (Delegate)value);
				} while (initial != Interlocked.CompareExchange<AspectAttribute>(ref exceptionCallback, computed, initial));
			}
		}
		/// <summary>Triggered when a packet is either a reply or it timed out.</summary>
		public event EventHandler<PacketInformation> OnPacketResponse {
			add {
				EventHandler<PacketInformation> initial;
				EventHandler<PacketInformation> computed;
				do {
					initial = packetResponseCB;
					computed = (EventHandler<PacketInformation>)Delegate.Combine((Delegate)initial, (Delegate)value);
				} while (initial != Interlocked.CompareExchange<EventHandler<PacketInformation>>(ref packetResponseCB, computed, initial));
			}
			remove {
				EventHandler<PacketInformation> initial;
				EventHandler<PacketInformation> computed;
				do {
					initial = packetResponseCB;
					computed = (EventHandler<PacketInformation>)Delegate.Remove((Delegate)initial, (Delegate)value);
				} while (initial != Interlocked.CompareExchange<EventHandler<PacketInformation>>(ref packetResponseCB, computed, initial));
			}
		}

		public void EnsureStarted() {
			if (!isRunning)
				Start();
		}
		/// <summary>
		/// Creates fresh state and starts three long-running workers. The isRunning check is a
		/// plain flag, so callers should not race Start and Stop.
		/// </summary>
		public void Start() {
			if (isRunning)
				return;
			
			isRunning = true;
			cancel = new CancellationTokenSource();
			trigger = new AutoResetEvent(false);
			packetRequestsCollection = new BlockingCollection<PacketInformation>();
			responseSocketMapping = new ConcurrentDictionary<PacketInformation, ActionTable>();
			protocolStubs = new Dictionary<String, StubService>();

			// Start timeout, receiver and sender tasks.
			
			Task timeoutTask = Task.Factory.StartNew(new Action(this.TimeoutWorker), TaskCreationOptions.LongRunning);
			Task.Factory.StartNew(new Action(this.RunReceiveWorker), TaskCreationOptions.LongRunning);
			Task.Factory.StartNew(new Action(this.RunSendWorker), TaskCreationOptions.LongRunning);
		}

		public void Stop() {
			if (!isRunning)
				return;

			isRunning = false;
			// Cancelling alone does not wake the workers. CompleteAdding ends the send loop and
			// Set wakes the timeout worker. The receive worker notices within ReceiveWaitTimeout.
			cancel.Cancel();

			// Wake potentially blocked get call.
			packetRequestsCollection.CompleteAdding();

			// Wake potentially waiting worker.
			bool dontcare = trigger.Set();
		}

		/// <summary>
		/// Sends packets out asynchronously.
		/// </summary>
		/// <param name="packetRequests">The packets to send.</param>
		public void SendPackets(params PacketInformation[] packetRequests) {
			foreach (PacketInformation packetInfo in packetRequests) {
				// TryAdd returns false once Stop has completed adding, so requests made after Stop
				// are dropped silently.
				packetRequestsCollection.TryAdd(packetInfo);
			}
		}
		
		private void SendWorker() {
			try {
				Thread.CurrentThread.Name = String.Format(StoreTree.ClearTextFile(45107), StoreTree.ClearTextFile(47885));
				
				// Loop to take elements from the blocking collection, i.e. packets that need sending.
				foreach (var packetInfo in packetRequestsCollection.GetConsumingEnumerable()) {
					try {
						SendPacket(packetInfo);
					} catch (OperationCanceledException) {
						break;
					} catch (Exception e) {
						// A failure on one packet is reported with its collector and the loop goes
						// on with the next.
						exceptionCallback(e, packetInfo.CollectorID);
					}
				}
			} catch (OperationCanceledException) {
				
			} catch (Exception ex) {
				exceptionCallback(ex, ConditionStream.keywordsList);
			}
		}

		private void OnSocketCreated(ActionTable socketEntry) {
			// Wake the receive worker, so it picks up the new socket.
			bool dontcare = UdpErrorSockets.ViewResource(receiveWsaEvent);
		}

		/// <summary>
		/// One socket bound to the range from basePort up to topPort. Each slot holds at most one
		/// outstanding probe, and the probe's destination port is basePort plus the slot index.
		/// </summary>
		class ActionTable {
			Socket socket;
			IntPtr wsaEvent;
			readonly ushort basePort;
			readonly ushort topPort;
			readonly PacketInformation[] slots;
			public ActionTable(ushort basePort, ushort topPort) {
				this.basePort = basePort;
				this.topPort = topPort;
				// Slot count is topPort - basePort; for example 33000..33010 gives 10 slots.
				this.slots = new PacketInformation[topPort - basePort];
			}
			public Socket Socket {
				get { return socket; }
				set { socket = value; }
			}
			public IntPtr WsaEvent {
				get { return wsaEvent; }
				set { wsaEvent = value; }
			}

			/// <summary>
			/// Tests if this socket covers exactly the given port range.
			/// </summary>
			/// <param name="lowPort">Lower bound of port range.</param>
			/// <param name="highPort">Upper bound of port range.</param>
			/// <returns>True if the port range matches the one of this socket.</returns>
			public bool IsWithinPortRange(ref ushort lowPort, ref ushort highPort) {
				return (this.basePort == lowPort && this.topPort == highPort);
			}

			/// <summary>
			/// Binds packet request to one of the port slots in this socket.
			/// </summary>
			/// <param name="packetInfo">The packet to bind to a slot.</param>
			/// <returns>Port number on success, 0 if no free slot.</returns>
			public ushort TryAddPacketToSlot(PacketInformation packetInfo) {
				// Slots are shared by the send, receive and timeout threads, so every access locks
				// the array.
				lock (slots) {
					for (ushort i = 0; i < slots.Length; i++) {
						if (slots[i] == null) {
							slots[i] = packetInfo;
							// The first free slot wins; for example basePort 33000 and slot 2
							// gives port 33002. A return of 0 means the range is full.
							return (ushort)(i + basePort);
						}
					}

					// Potentially out of slots.
					return 0;
				}
			}

			/// <summary>
			/// Tries to match packet to the given port number.
			/// </summary>
			/// <param name="port">The port to find a match for.</param>
			/// <param name="packetInfo">The packet identified by port, or null.</param>
			/// <returns>True if a packet was spotted for with the given port number.</returns>
			public bool TryGetPacketFromPort(ushort port, out PacketInformation packetInfo) {
				lock (slots) {
					if (port >= basePort && port <= topPort) {
						packetInfo = slots[port - basePort];
						if (packetInfo != null) {
							// Clearing the slot frees the port for reuse and makes sure a second
							// reply for the same port is not matched again.
							slots[port - basePort] = null;
							return true;
						}
					} else {
						packetInfo = null;
					}

					return false;
				}
			}

			/// <summary>
			/// Attempts to remove given request from port slot.
			/// </summary>
			/// <param name="packetInfo">The packet to remove, should it be present.</param>
			/// <returns>True if the packet was found and removed.</returns>
			public bool TryRemovePacket(PacketInformation packetInfo) {
				lock (slots) {
					int i = Array.IndexOf(slots, packetInfo);
					if (i != -1) {
						// Entry contains given packet, remove it.
						slots[i] = null;
						return true;
					} else {
						// Did not contain given packet.
						return false;
					}
				}
			}
		}

		partial class StubService {
			private NetworkInterface networkInterface;
			public Action<ActionTable> TrySendCallback;
			private List<ActionTable> socketsIPv4 = new List<ActionTable>();
			private List<ActionTable> socketsIPv6 = new List<ActionTable>();

			public StubService(NetworkInterface networkInterface) {
				this.networkInterface = networkInterface;
			}

			public List<ActionTable> SocketsIPv4 {
				get { return socketsIPv4; }
				private set { socketsIPv4 = value; }
			}

			public List<ActionTable> SocketsIPv6 {
				get { return socketsIPv6; }
				private set { socketsIPv6 = value; }
			}
		}

		private void RunSendWorker() {
			ThreadPrioritySetter.Invoke();
			SendWorker();
		}

		private void RunReceiveWorker() {
			ThreadPrioritySetter.Invoke();
			ReceiveWorker();
		}

		/// <summary>
		/// Scans all pending probes, reports the expired ones, then sleeps until the next deadline
		/// or until it is signalled.
		/// </summary>
		private void TimeoutWorker() {
			Thread.CurrentThread.Name = String.Format(StoreTree.ClearTextFile(44350), StoreTree.ClearTextFile(47885));
			CancellationTokenSource cancel = this.cancel;

			// 500,000 ticks of 100 ns each, which is 50 ms; deadlines closer than this are not
			// waited for exactly.
			const long minTimeout = 500 * 1000;

			ManualResetEventSlim manualResetEventSlim = new ManualResetEventSlim();

			while (!cancel.IsCancellationRequested) {
				List<PacketInformation> expired = new List<PacketInformation>();
				long thisLoopTimestamp = DeviceSet.ClearTextFile();
				long nextTimeout = Int64.MaxValue;
				foreach (var pair in responseSocketMapping) {
					long timeout = pair.Key.TimeoutTimestamp;
					// A TimeoutTimestamp of 0 means no deadline, and such probes never expire
					// here.
					if (timeout != 0) {
						if (timeout <= thisLoopTimestamp) {
							expired.Add(pair.Key);
						} else if (timeout < nextTimeout) {
							nextTimeout = timeout;
						}
					}
				}
				foreach (var packet in expired) {
					ActionTable port;
					// The mapping removal decides ownership. The receive worker removes the same
					// key on a reply, so only one side reports each probe.
					if (responseSocketMapping.TryRemove(packet, out port)) {
						packet.SetDidTimeout();
						if (port.TryRemovePacket(packet) && packetResponseCB != null) {
							packetResponseCB(this, packet);
						}
					} else {
						// Something else removed packet already, and probably also fired packetResponseCB.
					}
				}
				
				if (nextTimeout > thisLoopTimestamp) {
					if (nextTimeout == Int64.MaxValue) {
						// We didn't set any timeouts, wait for signal.
						bool dontcare = trigger.WaitOne();
					} else {
						long waitInTicks = nextTimeout - thisLoopTimestamp;
						if (waitInTicks < minTimeout) {
							// This event is never set, so short waits are a fixed 50 ms sleep that
							// trigger cannot cut short.
							manualResetEventSlim.Wait(TimeSpan.FromTicks(minTimeout));
						} else {
							TimeSpan wait = TimeSpan.FromTicks(waitInTicks);
							// Long waits can end early when SendPacket or Stop sets trigger, so a
							// newer, nearer deadline is picked up.
							trigger.WaitOne(wait);
						}
					}
				}
				// else - just loop again.
			}
		}

		/// <summary>
		/// Waits on one event per socket plus receiveWsaEvent in slot 0, which OnSocketCreated
		/// signals. The handle list is rebuilt whenever waitHandles is null.
		/// </summary>
		private void ReceiveWorker() {
			Thread.CurrentThread.Name = String.Format(StoreTree.ClearTextFile(47906), StoreTree.ClearTextFile(47885));
			CancellationTokenSource cancel = this.cancel;
			receiveWsaEvent = UdpErrorSockets.OpenSelection();
			List<ActionTable> tempPortSocketEntries = new List<ActionTable>();
			IntPtr[] waitHandles = VectorService.currentWrapper;
			Byte[] readBytes = new Byte[1024];
			while (!cancel.IsCancellationRequested) {
				try {
					if (waitHandles == null) {
						lock (protocolStubs) {
							tempPortSocketEntries.Clear();

							tempPortSocketEntries.AddRange(protocolStubs.Values.SelectMany(stubService => stubService.SocketsIPv4));
							tempPortSocketEntries.AddRange(protocolStubs.Values.SelectMany(stubService => stubService.SocketsIPv6));

							// Caps the sockets at 63 so that, with the wake event, the wait array
							// stays within the 64-handle limit of Windows multi-event waits.
							// Sockets past the first 63 are not listened on.
							if (tempPortSocketEntries.Count > 63)
								tempPortSocketEntries = tempPortSocketEntries.Take(63).ToList();

							waitHandles = new IntPtr[tempPortSocketEntries.Count + 1];
							waitHandles[0] = receiveWsaEvent;

							for (int i = 0; i < tempPortSocketEntries.Count; i++)
								waitHandles[i + 1] = tempPortSocketEntries[i].WsaEvent;
						}
					}
					
					UIntPtr countOfEventsToWaitFor = new UIntPtr((uint)waitHandles.Length);
					uint result = UdpErrorSockets.SavePlugin(
						(uint)countOfEventsToWaitFor,
						waitHandles,
						0,
						ReceiveWaitTimeout,
						0
					);

					// The timestamp is taken once right after the wait, so every reply drained in
					// this pass shares the same reply time.
					var getNow = DeviceSet.ClearTextFile();
					if (result == WaitTimeoutResult)
						continue;

					// A result below the handle count is the index of the signalled handle.
					if (result < (ulong)countOfEventsToWaitFor) {
						// Something we are waiting for
						bool resetEventWsa = UdpErrorSockets.CheckTextFile(waitHandles[result]);
						if (result > 0) {
							// Minus one because index 0 of waitHandles is receiveWsaEvent, not a
							// socket.
							var socketEntry = tempPortSocketEntries[(int)result - 1];
							var responseSocket = socketEntry.Socket;

							SocketError err;
							IPAddress remoteAddress;
							ushort remotePort;
							bool receiving = true;
							// Reads repeat until the socket reports nothing more queued, because
							// one signal can cover several replies.
							do {
								int error = UdpErrorSockets.BuildQueue(responseSocket, readBytes, out remoteAddress, out remotePort);
								err = (SocketError)UdpErrorSockets.EditReference();
								if (error < -1) {
									throw new NotImplementedException(String.Format(StoreTree.ClearTextFile(47939), error));
								} else {
									switch (err) {
										// Nothing more queued on this socket.
										case SocketError.WouldBlock:
										case SocketError.Success:
										case ErrorNotLocked:
											receiving = false;
											break;

										// Replies to our probes surface as these errors, carrying the sender's address.
										case SocketError.ConnectionReset:
										case SocketError.NetworkReset:
											PacketInformation spottedPacket;
											if (socketEntry.TryGetPacketFromPort(remotePort, out spottedPacket)) {
												// Was a packet we are waiting for.
												ActionTable discard;
												// Removing the mapping first keeps the timeout
												// worker from also reporting this probe as timed
												// out.
												responseSocketMapping.TryRemove(spottedPacket, out discard);
												spottedPacket.SetDidReplyAtTimestamp(getNow);
												spottedPacket.SetReplyAddress(remoteAddress);
												packetResponseCB(this, spottedPacket);
											} else {
												// Identified port, but not packet inside.
											}
											break;

										default:
											Win32Exception f = new Win32Exception((int)err);
											throw new NotImplementedException(String.Format(StoreTree.ClearTextFile(48034), (int)err));
									}
								}
								// We may be signalled for reply and there are potentially more packets in queue.
							} while (receiving);
						} else {
							// Sockets were added or removed, rebuild the wait handles.
							tempPortSocketEntries.Clear();
							waitHandles = VectorService.currentWrapper;
						}
					}
				} catch (Exception ex) {
					exceptionCallback(ex, ConditionStream.keywordsList);
				}
			}
		}

		/// <summary>
		/// Sockets are grouped per outgoing interface name; the first probe to an interface creates
		/// its StubService. The lock is shared with the receive worker's handle rebuild.
		/// </summary>
		private ActionTable GetOrCreateSocket(PacketInformation requestInformation, out ushort returnPort) {
			var ifaceEntry = UdpErrorSockets.RebuildMenuItem(requestInformation.TargetAddress);
			
			lock (protocolStubs) {
				StubService service;
				if (!protocolStubs.TryGetValue(ifaceEntry.Name, out service)) {
					service = new StubService(ifaceEntry);
					service.TrySendCallback = OnSocketCreated;
					protocolStubs.Add(ifaceEntry.Name, service);
				}
				return service.ClearTextFile(requestInformation, out returnPort);
			}
		}

		private void SendPacket(PacketInformation singlePacket) {
			ushort port;
			ActionTable connection;
			try {
				connection = GetOrCreateSocket(singlePacket, out port);
			} catch (Exception e) {
				exceptionCallback(e, singlePacket.CollectorID);
				// When no socket can be had, the probe is reported as timed out so that listeners
				// still get one response for it.
				singlePacket.SetDidTimeout();
				packetResponseCB(this, singlePacket);
				return;
			}

			var socket = connection.Socket;

			// TTL is set to the hop number so the probe expires at that router. The option is set
			// on the shared socket right before each send, which relies on sends being serialized
			// on the one send thread.
			socket.SetSocketOption(
				singlePacket.IsIPv6 ? SocketOptionLevel.IPv6 : SocketOptionLevel.IP,
				SocketOptionName.IpTimeToLive,
				(int)singlePacket.Hop);
			if (!singlePacket.IsIPv6) {
				socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DontFragment, singlePacket.AllowFragmentation ? 0 : 1);
				socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.TypeOfService, (int)singlePacket.ToS);
			}
			
			// The probe is registered before sending so that a very fast reply can still be
			// matched.
			bool buffer = responseSocketMapping.TryAdd(singlePacket, connection);

			singlePacket.SetSentNow();

			try {
				// Payload size equals the whole packet minus the headers; for example 64 bytes
				// gives 36 over IPv4 (64-20-8) and 16 over IPv6 (64-40-8).
				int size = singlePacket.PacketSize -
					((singlePacket.IsIPv6 ? IPv6HeaderSize : IPv4HeaderSize) + UdpHeaderSize);
				byte[] buf = DockingPaneLoader.UncheckGroup(size, singlePacket.Cargo);

				int written = socket.SendTo(buf, new IPEndPoint(singlePacket.TargetAddress, port));
			} catch (Exception e) {
				exceptionCallback(e, singlePacket.CollectorID);
			}

			// Packet is in queue to be sent to remote address.

			// Wake up the timeout worker, a new timeout is pending.
			bool dontcare = trigger.Set();
		}
	}
}
