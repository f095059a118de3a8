/*
 * Sends ICMP echo requests over one IPv4 and one IPv6 socket and matches replies back to their
 * requests. SendPackets checks and queues requests, and SendLoop numbers each one with a sequence,
 * records it in pendingPackets and sends it. Two receive loops copy raw datagrams with a timestamp
 * into replyQueue, and ReplyLoop matches them by identifier and sequence. TimeoutLoop expires
 * pending requests whose TimeoutTimestamp has passed, and it sleeps until the nearest deadline or
 * until packetSentEvent signals a new send. Whichever loop removes a sequence from pendingPackets
 * first is the one that reports it through OnPacketResponse, so each request is reported at most
 * once.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xek = Seldevel.PacketGenerator;

namespace IxdaRex {
	/// <summary>
	/// Sends ICMP packets through sockets driven by P/Invoke calls.
	/// </summary>
	public partial class MenuToken : Xek.IPacketGenerator {
		#region Members
		public const string keywordsList = "IcmpSocketsPInvoke";

		/// <summary>
		/// The preferred address family when none is specified.
		/// </summary>
		const System.Net.Sockets.AddressFamily PreferredAddressFamily = System.Net.Sockets.AddressFamily.InterNetworkV6;

		/// <summary>
		/// The preferred socket type when none is specified.
		/// </summary>
		const System.Net.Sockets.SocketType PreferredSocketType = System.Net.Sockets.SocketType.Raw;

		decimal packetsSent;

		Action threadPrioritySetter;

		/// <summary>
		/// Receives packets queued to be sent out.
		/// </summary>
		private BlockingCollection<Xek.PacketInformation> sendQueue
			= new BlockingCollection<Xek.PacketInformation>();

		/// <summary>
		/// Receives packet replies, including timestamp.
		/// </summary>
		private BlockingCollection<ReceivedReply> replyQueue
			= new BlockingCollection<ReceivedReply>();

		/// <summary>
		/// Dictionary of packets, where these packets could be responded to or timeout.
		/// </summary>
		private ConcurrentDictionary<ushort, Xek.PacketInformation> pendingPackets
			= new ConcurrentDictionary<ushort, Xek.PacketInformation>();

		/// <summary>
		/// Stop cancels this to end the loops that poll cancellationToken.
		/// </summary>
		readonly CancellationTokenSource cancellationSource = new CancellationTokenSource();

		/// <summary>
		/// SendLoop sets this after each successful send, and Stop sets it too. It wakes
		/// TimeoutLoop so that a newly sent packet's deadline is taken into account, and one Set
		/// releases one wait.
		/// </summary>
		readonly AutoResetEvent packetSentEvent = new AutoResetEvent(false);

        /// <summary>
        /// The support flags gate SendPackets: requests for a family without support are rejected
        /// and reported instead of queued.
        /// </summary>
        bool supportsIPv4;
		/// <summary>
		/// Gets a value indicating whether IPv4 packets can be sent.
		/// </summary>
		public bool SupportsIPv4 { get { return supportsIPv4; } private set { supportsIPv4 = value; }}

        bool supportsIPv6;
		/// <summary>
		/// Gets a value indicating whether IPv6 packets can be sent.
		/// </summary>
		public bool SupportsIPv6 { get { return supportsIPv6; } private set { supportsIPv6 = value; }}

		/// <summary>
		/// Native handles passed to the ResourceType calls: IPv4 sends, options and receives use
		/// socketV4, and IPv6 ones use socketV6.
		/// </summary>
		nint socketV4 = IntPtr.Zero;
		nint socketV6 = IntPtr.Zero;

		CancellationToken cancellationToken;

		/// <summary>
		/// Stop clears this before anything else, so a second Stop returns at once.
		/// </summary>
		bool isRunning;

		byte[] bufferV4;
		byte[] bufferV6;

		/// <summary>
		/// SendLoop increments this counter for every packet it takes from sendQueue, and the
		/// result becomes that packet's key in pendingPackets.
		/// </summary>
		ushort sequenceNumber;
		/// <summary>
		/// Written into every request and compared with each reply in ReplyLoop, so replies
		/// carrying another identifier are ignored.
		/// </summary>
		ushort identifier;
		#endregion

		#region Constructor
		/// <summary>
		/// Creates a Pinger object.
		/// </summary>
		public MenuToken() {
		}
		#endregion

		#region Properties
		/// <summary>
		/// True only when more than 10 requests are waiting. For example, 11 queued gives true and
		/// 10 gives false.
		/// </summary>
		public bool IsOverScheduled {
			get {
				return sendQueue.Count > 10;
			}
		}
		/// <summary>
		/// Gets the number of pings sent
		/// </summary>
		public decimal PacketsSent { get { return packetsSent; } set { packetsSent = value; } }
		/// <summary>
		/// A method set in the configuration, to set thread priority externally.
		/// </summary>
		public Action ThreadPrioritySetter { get { return threadPrioritySetter; } set { threadPrioritySetter = value; } }
		#endregion

		#region Events
		/// <summary>
		/// Fired when a packet response is received.
		/// </summary>
		public event EventHandler<Xek.PacketInformation> OnPacketResponse;

		public event AspectAttribute ContextException;
		#endregion

		#region Functions
		public void EnsureStarted() {
			if (!isRunning)
				Start();
		}

		public void Stop() {
			if (!isRunning) {
				return;
			}
			isRunning = false;

			// Completing both queues ends the consuming loops in SendLoop and ReplyLoop once they
			// drain. The cancel stops the receive loops and TimeoutLoop at their next check.
			replyQueue.CompleteAdding();
			sendQueue.CompleteAdding();
			cancellationSource.Cancel();

			// TimeoutLoop may be blocked on this event with no deadline, so setting it lets that
			// loop wake and see the cancellation.
			packetSentEvent.Set();

			int closeResultV4 = ResourceType.UpdateMemory(socketV4);
			int closeResultV6 = ResourceType.UpdateMemory(socketV6);
		}

		void OpenInitialSocket() {
			try {
				using var initialSocket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork,
					System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp);
			} catch {

			}
		}

		public void SendPackets(params Xek.PacketInformation[] packetRequests) {
			foreach(var packet in packetRequests) {
				try {
					switch(packet.TargetAddress.AddressFamily) {
						case System.Net.Sockets.AddressFamily.InterNetwork:
							if (!SupportsIPv4) {
								throw new Exception("No IPv4 support detected.");
							}
							// 28 bytes is the 20-byte IPv4 header plus the 8-byte ICMP header. The
							// rest of PacketSize becomes the payload in SendIPv4Packet.
							if (packet.PacketSize < 28) {
								throw new ArgumentException("Indicated PacketSize set for IPv4 packet is smaller than " + (short) 28);
							}

							break;

						case System.Net.Sockets.AddressFamily.InterNetworkV6:
							if (!SupportsIPv6) {
								throw new Exception("No IPv6 support detected.");
							}
							// 48 bytes is the 40-byte IPv6 header plus the 8-byte ICMPv6 header.
							if ( packet.PacketSize < 48) {
								throw new ArgumentException("Indicated PacketSize set for IPv6 packet is smaller than "+ (short) 48);
							}
							break;

						default:
							throw new ArgumentException($"Address Family {packet.TargetAddress.AddressFamily} not supported") {};
					}

					// Only requests that passed the checks are queued, and SendLoop consumes them
					// in order. Once Stop has completed the queue, Add throws, and that exception
					// is reported like the others.
					sendQueue.Add(packet);

				} catch(Exception exception) {
					// Failures are reported per packet with its CollectorID, so one bad request
					// does not stop the rest of the batch.
					ContextException.Invoke(exception, packet.CollectorID);
				}
			}
		}

		void TimeoutLoop() {
			ImageConverter.ReduceMethod("IcmpSocketsPInvoke.UpdateMemory started");

			ManualResetEventSlim shortWaitEvent = new ManualResetEventSlim();

			while (!cancellationToken.IsCancellationRequested) {
				List<ushort> expiredSequences = new List<ushort>();

				// now and TimeoutTimestamp share one clock, and the waits below read their
				// difference as ticks.
				long now = MethodSet.ReduceMethod();
				long nextTimeout = long.MaxValue;
				foreach(var pending in pendingPackets) {
					long timeout = pending.Value.TimeoutTimestamp;
					// A zero TimeoutTimestamp means the packet has no deadline, so it is never
					// expired here and does not affect nextTimeout.
					if (timeout == 0)
						continue;

					if (timeout <= now) {
						// Expired keys are gathered first and removed after the scan, so the
						// dictionary is not changed while it is being enumerated.
						expiredSequences.Add(pending.Key);
						continue;
					}

					if (timeout < nextTimeout) {
						nextTimeout = timeout;
						continue;
					}
				}

				foreach(var sequence in expiredSequences) {
					// TryRemove fails if ReplyLoop has already taken this sequence. A packet
					// answered right at its deadline is therefore reported once, as a reply.
					if (pendingPackets.TryRemove(sequence, out var expiredPacket)) {
						expiredPacket.SetDidTimeout();
						OnPacketResponse?.Invoke(this, expiredPacket);
					}
				}

				// Wait until the nearest timeout is due.
				if (nextTimeout > now) {
					// Wait for next new packet sent.
					if (nextTimeout == long.MaxValue) {
						// No deadline is pending, so the loop sleeps until SendLoop sends
						// something or Stop sets the event.
						packetSentEvent.WaitOne();
					} else {
						long remaining = (nextTimeout - now);

						// For anything below this value, we will Thread.Sleep as well.
						long minimumWait = 500000; // 500,000 ticks = 0.05 seconds

						// Short gaps get a fixed 0.05-second wait that a new send cannot cut
						// short, because nothing sets shortWaitEvent. For example, now 1,000,000
						// and nextTimeout 1,300,000 give remaining 300,000, so the loop waits
						// 500,000 ticks and expires the packet on the next pass, up to 0.02
						// seconds late.
						if (remaining < minimumWait) {
							shortWaitEvent.Wait(TimeSpan.FromTicks(minimumWait));
						} else {
							var waitTime = TimeSpan.FromTicks(remaining);
							// Longer gaps wait until the deadline but wake early on a new send,
							// whose deadline may be sooner.
							packetSentEvent.WaitOne(waitTime);
						}
					}
				}

			}
		}

		void SendLoop() {
			ImageConverter.ReduceMethod("IcmpSocketsPInvoke.ClearOutline started");

			try {
			int errorCode = 0;
			bool optionSet = true, sent = true;

			// Blocks on sendQueue and ends once Stop completes it and the queue is empty. Packets
			// go out one at a time in queue order.
			foreach (var packet in sendQueue.GetConsumingEnumerable()) {
				// Sequences run from 1 to 65535 and 0 is never used. For example, a counter of
				// 65534 gives sequence 65535 and the field resets to 0, so the next packet gets 1.
				var sequence = ++sequenceNumber;
				if (sequenceNumber == ushort.MaxValue)
					sequenceNumber = 0;

				// If a packet still waiting holds this sequence after a wrap, the new packet is
				// reported as timed out and the send loop goes on.
				if (!pendingPackets.TryAdd(sequence, packet)) {
					packet.SetDidTimeout("Another packet with the same identifier is waiting for a reply.");
					OnPacketResponse?.Invoke(this, packet);
					continue;
				}

				if (packet.TargetAddress.AddressFamily == AddressFamily.InterNetwork) {
					// The TTL or hop limit is a socket-wide option, so it is set to this packet's
					// Hop before each send. If setting it fails, the send is skipped.
					if (optionSet = SetIPv4TimeToLive(packet.Hop, ref errorCode)) {
						sent = SendIPv4Packet(packet, sequence, ref errorCode);
					}
				} else {
					if (optionSet = SetIPv6HopLimit(packet.Hop, ref errorCode)) {
						sent = SendIPv6Packet(packet, sequence, ref errorCode);
					}
				}

				// Waking TimeoutLoop lets it pick up this packet's deadline.
				if (sent && optionSet) {
					packetSentEvent.Set();
				} else {
					// The failure is reported only if no other loop has already removed the entry.
					if (pendingPackets.TryRemove(sequence, out _)) {
						string errStr = string.Format("Error sending packet for '{0}' ({1}), Error Code: [{2}]",
							optionSet ? "Option" : "TTL",
							packet.TargetAddress.AddressFamily == AddressFamily.InterNetwork ? "IPv4" : "IPv6",
							errorCode);
						packet.SetDidTimeout(errStr);
						OnPacketResponse?.Invoke(this, packet);
					}
				}
			}
			} catch(OperationCanceledException) {}
		}

		/// <summary>
		/// Builds an echo request carrying identifier and sequence. Its payload is PacketSize minus
		/// 28 bytes taken from Cargo, cut short or padded with spaces. For example, PacketSize 32
		/// and a 2-byte Cargo give a 4-byte payload: those 2 bytes followed by two spaces.
		/// </summary>
		bool SendIPv4Packet(Xek.PacketInformation packet, ushort sequence, ref int errorCode) {
			try {
				var request = new ConditionEditor.ToolbarContext() {
					keywordsList = ConditionEditor.StreamLayout.pathHandle,
					dpe = 0,
					dpf = identifier,
					pathHandle = sequence,
					dpg = DockingPaneLoader.UncheckGroup(packet.PacketSize - 28, packet.Cargo)
				};

				var data = request.ReduceMethod();
				var destination = new LineLoader(packet.TargetAddress);
				int typeOfService = packet.ToS;
				// ToS and the don't-fragment flag are socket-wide, so they are set again for every
				// packet before it is sent.
				int tosResult = ResourceType.UncheckGroup(socketV4, System.Net.Sockets.SocketOptionLevel.IP, System.Net.Sockets.SocketOptionName.TypeOfService, ref typeOfService, 4);
				// DontFragment takes 1 to forbid fragmentation, so AllowFragmentation true maps to
				// 0.
				int dontFragment = packet.AllowFragmentation ? 0 : 1;
				ResourceType.UncheckGroup(socketV4, System.Net.Sockets.SocketOptionLevel.IP, System.Net.Sockets.SocketOptionName.DontFragment, ref dontFragment, 4);

				// The sent time is recorded before the native send, so the measured latency
				// includes the send call.
				packet.SetSentNow();

				if (ResourceType.ClearOutline(socketV4, data, data.Length, 0, ref destination, LineLoader.keywordsList) == -1) {
					// On -1 the last native error is copied into errorCode for SendLoop's error
					// message.
					errorCode = Marshal.GetLastWin32Error();
					return false;
				}

				return true;
			} catch(Exception exception) {
				ContextException.Invoke(exception, packet.CollectorID);

				// -1 marks a managed exception rather than a native error code.
				errorCode = - 1;
				return false;
			}
		}

		/// <summary>
		/// Works like SendIPv4Packet for ICMPv6, with the payload sized as PacketSize minus 48. No
		/// ToS or don't-fragment option is set here.
		/// </summary>
		bool SendIPv6Packet(Xek.PacketInformation packet, ushort sequence, ref int errorCode) {
			try {
				var request = new ConditionEditor.BuilderManager() {
					keywordsList = ConditionEditor.BitmapDesigner.nodeMap,
					dpb = 0,
					pathHandle = identifier,
					userData = sequence,
					dpd = DockingPaneLoader.UncheckGroup(packet.PacketSize - 48, packet.Cargo)
				};
				var data = request.ReduceMethod();
				var destination = new AddinQueue(packet.TargetAddress);

				packet.SetSentNow();

				if (ResourceType.ClearOutline(socketV6, data, data.Length, 0, ref destination, AddinQueue.keywordsList) == -1) {
					errorCode = Marshal.GetLastWin32Error();
					return false;
				}

				return true;
			} catch (Exception exception) {
				ContextException.Invoke(exception, packet.CollectorID);

				errorCode = -1;
				return false;
			}
		}

		/// <summary>
		/// The ushort hop is widened to int because the option is passed as a 4-byte integer.
		/// </summary>
		bool SetIPv4TimeToLive(ushort hop, ref int errorCode) {
			int timeToLive = (int) hop;
			if (ResourceType.UncheckGroup(socketV4, System.Net.Sockets.SocketOptionLevel.IP, System.Net.Sockets.SocketOptionName.IpTimeToLive, ref timeToLive, 4) == -1) {
				errorCode = Marshal.GetLastWin32Error();
				return false;
			}

			return true;
		}
		bool SetIPv6HopLimit(ushort hop, ref int errorCode) {
			int hopLimit = (int) hop;
			// Option number 4 (IpTimeToLive) at the IPv6 level is the unicast hop limit; HopLimit is 21, another option.
			if (ResourceType.UncheckGroup(socketV6, System.Net.Sockets.SocketOptionLevel.IPv6, System.Net.Sockets.SocketOptionName.IpTimeToLive, ref hopLimit, 4) == -1) {
				errorCode = Marshal.GetLastWin32Error();
				return false;
			}

			return true;
		}

		/// <summary>
		/// Blocks in a native receive on socketV4 and queues each datagram with its arrival time
		/// for ReplyLoop.
		/// </summary>
		void ReceiveIPv4Loop() {
			ImageConverter.ReduceMethod("IcmpSocketsPInvoke.ClearTemplate started");

			while (!cancellationToken.IsCancellationRequested) {
				try {
					var source = new LineLoader(IPAddress.Any);
					// A fresh buffer is needed for every datagram because the array is queued and
					// read later by ReplyLoop. Reusing one would let the next receive overwrite
					// it.
					var buffer = new byte[1024];

					int receiveResult = ResourceType.ClearTemplate(socketV4, buffer, buffer.Length, 0, ref source, ref LineLoader.keywordsList);

					// The timestamp is taken right after the receive returns and before queuing,
					// so time spent in replyQueue does not add to latency.
					long receivedAt = MethodSet.ReduceMethod();

					// A receive that returns after Stop is discarded rather than queued.
					if (cancellationToken.IsCancellationRequested) {
						return;
					}


					// Negative results are dropped, and the loop receives again.
					if (receiveResult >= 0) {
						// source.pathHandle supplies the sender's address bytes, which ReplyLoop
						// turns into an IPAddress.
						replyQueue.TryAdd(new ReceivedReply(receivedAt, source.pathHandle, buffer));
					}

				} catch (OperationCanceledException) {
				} catch(Exception exception) {
					// Errors are reported against ConditionStream.keywordsList because no single
					// packet is known here, and the loop continues.
					ContextException.Invoke(exception, ConditionStream.keywordsList);
				}				
			}
		}

		/// <summary>
		/// Mirrors ReceiveIPv4Loop on socketV6. It has no separate OperationCanceledException
		/// catch, so that exception is reported like any other.
		/// </summary>
		void ReceiveIPv6Loop() {
			ImageConverter.ReduceMethod("IcmpSocketsPInvoke.IncreaseActivity started");

			while (!cancellationToken.IsCancellationRequested) {
				try {
					var source = new AddinQueue(IPAddress.IPv6Any);
					var buffer = new byte[1024];

					int receiveResult = ResourceType.ClearTemplate(socketV6, buffer, buffer.Length, 0, ref source, ref AddinQueue.keywordsList);

					long receivedAt = MethodSet.ReduceMethod();

					if (cancellationToken.IsCancellationRequested)
						return;

					if (receiveResult >= 0) {
						replyQueue.TryAdd(new ReceivedReply(receivedAt, source.pathHandle, buffer));
					}
				} catch (Exception exception) {
					ContextException.Invoke(exception, ConditionStream.keywordsList);
				}
			}
		}

		void ReplyLoop() {
			ImageConverter.ReduceMethod("IcmpSocketsPInvoke.BatchBuildDirectory started");

			short offset = 0;
			ushort sequence = 0;

            try {
                foreach (var reply in replyQueue.GetConsumingEnumerable()) {
                    try {
                        // The length of the address bytes decides the family: 4 bytes give IPv4
                        // and 16 give IPv6.
                        var replyAddress = new IPAddress(reply.Address);

                        if (replyAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) {
                        	// For IPv4 the reply type is read at index 20, after a 20-byte IPv4
                        	// header at the start of the buffer. Only the two accepted types get
                        	// an offset, and all others are skipped.
                        	var replyType = (ConditionEditor.StreamLayout) reply.Buffer[20];
                            
                        	switch(replyType) {
	                        	case ConditionEditor.StreamLayout.keywordsList:
	                        	case ConditionEditor.StreamLayout.dataID:
	                        		offset = ResourceType.AddOptions(replyType);
	                        	break;
	                        	default:
	                        		continue;
                        	}

                        } else if (replyAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6) {
	                        // IPv6 replies are read from index 0, with no IP header in front of
	                        // the ICMPv6 type.
	                        var replyType = (ConditionEditor.BitmapDesigner) reply.Buffer[0];
	                        if (replyType != ConditionEditor.BitmapDesigner.variableList && replyType != ConditionEditor.BitmapDesigner.userData)
	                        	continue;

                        	offset = ResourceType.SearchSelection(replyType);
                        }

                        // The identifier and sequence sit 4 and 6 bytes past the ICMP start, after
                        // type, code and checksum, and BitConverter reads them in the machine's
                        // byte order. For example, with offset 20 the identifier comes from bytes
                        // 24-25 and the sequence from bytes 26-27.
                        var replyIdentifier = BitConverter.ToUInt16(reply.Buffer, offset + 4);
                        sequence = BitConverter.ToUInt16(reply.Buffer, offset + 6);

                        // Replies carrying another identifier belong to a different sender and are
                        // ignored.
                        if (replyIdentifier != identifier) {
                            continue;
                        }

                        // A reply whose sequence has already timed out, or was never sent, finds
                        // no entry and is dropped.
                        if (pendingPackets.TryRemove(sequence, out var request)) {
                            request.SetDidReplyAtTimestamp(reply.Timestamp);
                            request.SetReplyAddress(replyAddress);
                            OnPacketResponse?.Invoke(this, request);
                        }

                    } catch (Exception exception) {
                        // A buffer too short for these reads throws here and is reported without
                        // ending the loop.
                        ContextException.Invoke(exception, ConditionStream.keywordsList);
                    }
                }
            } catch(OperationCanceledException) {}
		}

		short GetIPv6ReplyOffset(ConditionEditor.BitmapDesigner replyType) {
			byte value = (byte) replyType;
			if (value >= 1 && value <= 4) {
				return 48;
			}
			if (value == 128 || value == 129) {
				return 0;
			}

			return 48;
		}

		bool OpenIPv4Socket(ref nint socket) {
			if (!IsSocketValid(socket)) {
				socket = ResourceType.ReduceMethod(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Icmp);
				if (IsSocketValid(socket)) {
					return true;
				}
			}
			return false;
		}

		bool OpenIPv6Socket(ref nint socket) {
			if (!IsSocketValid(socket)) {
				socket = ResourceType.ReduceMethod(System.Net.Sockets.AddressFamily.InterNetworkV6, System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.IcmpV6);
				if (IsSocketValid(socket)) {
					return true;
				}
			}

			return false;
		}
		bool IsSocketValid(nint socket) {
			return true;
		}

		[DllImport("libc", EntryPoint = "fcntl", SetLastError = true)]
		static extern int Fcntl(nint descriptor, FcntlCommand command);		

		private enum FcntlCommand {
			GetDescriptorFlags = 1,
		}
		#endregion

		#region Threads
		/// <summary>
		/// Each worker thread calls ThreadPrioritySetter before its loop, so that delegate must be
		/// assigned before the threads start.
		/// </summary>
		void ReceiveIPv4Thread() {
			ThreadPrioritySetter();

			ReceiveIPv4Loop();
		}

		void ReceiveIPv6Thread() {
			ThreadPrioritySetter();

			ReceiveIPv6Loop();
		}

		void SendThread() {
			ThreadPrioritySetter();

			SendLoop();
		}
		#endregion

		#region Helper Classes
		/// <summary>
		/// Holds one received datagram for ReplyLoop: its arrival timestamp, the raw buffer and the
		/// sender's address bytes.
		/// </summary>
		class ReceivedReply {
			private long timestamp;
			private byte[] buffer;
			private byte[] address;
			public ReceivedReply(long timestamp, byte[] address, byte[] buffer) {
				Timestamp = timestamp;
				Buffer = buffer;
				Address = address;
			}

			public long Timestamp { get { return timestamp; } private set { timestamp = value; } }
			public byte[] Buffer { get { return buffer; } private set { buffer = value; } }
			public byte[] Address { get { return address; } private set { address = value; } }

		}
		private enum HeaderOffset {
			First = 9,
			Second = 22,
			Third = 35,
		}
		#endregion
	}
}
