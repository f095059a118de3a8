/*
 * Sends TCP SYN probes with a chosen hop limit through a pcap device and matches each answer to
 * its probe by the probe's TCP source port. Callers queue PacketInformation requests with
 * SendPackets. A long-running send task builds Ethernet, IP and TCP frames for each request and
 * records it in pendingRequests before transmitting it. Captured traffic goes through
 * OnPacketArrival into HandleCapture: the probe's own outgoing SYN stamps its send time, while an
 * ICMP Time Exceeded quoting the port or a SYN-ACK to it completes the request, frees its reserved
 * port and raises OnPacketResponse. A second long-running task times out unanswered requests, and
 * per-interface state is cached until the system reports an address change.
 */
using PacketDotNet.Utils.Converters;
using PacketDotNet;
using PacketDotNet.Utils;
using SharpPcap;
using SharpPcap.LibPcap;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
	public partial class StubEventArgs : IPacketGenerator
	{
		private partial class NetworkInfo
		{
			/// <summary>
			/// Per-interface state built by GetNetworkInfo and shared by every probe sent through
			/// that interface.
			/// </summary>
			public NetworkInterface NetworkInterface
			{
				get;
				set;
			}

			/// <summary>
			/// Already capturing once the entry is built; Stop calls StopCapture on each cached
			/// device.
			/// </summary>
			public LibPcapLiveDevice PacketCommunicator
			{
				get;
				set;
			}

			public PhysicalAddress SourceMacAddress
			{
				get;
				set;
			}

			public IPAddress SourceIPAddressIPv4
			{
				get;
				set;
			}

			public IPAddress SourceIPAddressIPv6
			{
				get;
				set;
			}

			/// <summary>
			/// Destination MAC of every IPv4 frame; stays null when no gateway MAC was found.
			/// </summary>
			public PhysicalAddress GatewayMacAddressIPv4
			{
				get;
				set;
			}

			/// <summary>
			/// Used for IPv6 frames; GetNetworkInfo falls back to the IPv4 gateway's MAC when no
			/// IPv6 one is resolved.
			/// </summary>
			public PhysicalAddress GatewayMacAddressIPv6
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Thrown by interface discovery; DiscoveryFailure separates a missing pcap device from an
		/// interface without a usable address family.
		/// </summary>
		private class NetworkInterfaceDiscoveryException : Exception
		{
			public enum DiscoveryFailureType
			{
				LivePacketDeviceMatch,
				NoUsableIPStack
			}

			public DiscoveryFailureType DiscoveryFailure
			{
				get;
				private set;
			}

			public NetworkInterfaceDiscoveryException(string msg, DiscoveryFailureType failureType)
				: base(msg)
			{
				DiscoveryFailure = failureType;
			}
		}

		private enum NeighborState
		{
			Unreachable,
			Incomplete,
			Probe,
			Delay,
			Stale,
			Reachable,
			Permanent,
			Maximum
		}

		private enum ResolveError
		{
			BadNetName = 67,
			InvalidParameter = 87,
			NotFound = 1168
		}

		private struct IpNetRow2
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
			public byte[] Address;

			public uint InterfaceIndex;

			public ulong InterfaceLuid;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] PhysicalAddressBytes;

			public uint PhysicalAddressLength;

			public NeighborState State;

			public byte Flags;

			public uint ReachabilityTime;
		}

		public const string keywordsList = "WindowsPCapTcp";

		private const byte RetryCount = 3;

		/// <summary>
		/// Subtracted from a request's PacketSize to size the TCP payload; PacketSize 100 over IPv4
		/// asks for 60 payload bytes, while 40 or less keeps the default payload.
		/// </summary>
		private const int IPv4HeaderLength = 40;

		private const int IPv6HeaderLength = 60;

		private const string WinPcapNotLoadableMessage = "WinPcap Library isn't loadable. Please install it.";

		/// <summary>
		/// ICMP type sits in the high byte and code in the low byte: type 11 (Time Exceeded) with
		/// code 0, compared against IcmpV4Packet.TypeCode.
		/// </summary>
		private const int TimeExceededTypeCode = 0x0B00;

		private decimal packetsSent;

		private Action threadPrioritySetter;

		private AspectAttribute contextException;

		private EventHandler<PacketInformation> packetResponse;

		private bool isStarted;

		private Dictionary<string, NetworkInfo> networkInfoCache;

		/// <summary>
		/// Incremented atomically for each SYN to give its sequence number; seeded in Start.
		/// </summary>
		private int sequenceSeed;

		/// <summary>
		/// Set once in Start and used as the Id of every IPv4 probe.
		/// </summary>
		private ushort ipIdentification;

		private CancellationTokenSource cancellation;

		private AutoResetEvent timeoutSignal;

		/// <summary>
		/// Sockets bound by ReservePort, keyed by the port each one holds; the port stays taken
		/// until ReleasePort closes its socket.
		/// </summary>
		private ConcurrentDictionary<ushort, Socket> boundSockets = new ConcurrentDictionary<ushort, Socket>();

		/// <summary>
		/// Requests in flight, keyed by their TCP source port, which replies carry back as the
		/// destination port of a SYN-ACK or inside the quoted header of an ICMP error.
		/// </summary>
		private ConcurrentDictionary<ushort, PacketInformation> pendingRequests = new ConcurrentDictionary<ushort, PacketInformation>();

		/// <summary>
		/// Filled by SendPackets and drained by the send task; Stop marks it complete.
		/// </summary>
		private BlockingCollection<PacketInformation> sendQueue = new BlockingCollection<PacketInformation>();

		private DateTime lastSendTime = DateTime.MinValue;

		public decimal PacketsSent
		{
			get
			{
				return packetsSent;
			}
			set
			{
				packetsSent = value;
			}
		}

		public Action ThreadPrioritySetter
		{
			get
			{
				return threadPrioritySetter;
			}
			set
			{
				threadPrioritySetter = value;
			}
		}

		/// <summary>
		/// True once more than 10 requests are waiting to be sent, for example 11 queued.
		/// </summary>
		public bool IsOverScheduled => sendQueue.Count > 10;

		public event AspectAttribute ContextException
		{
			add
			{
				// Lock-free add: the handler is combined with the current delegate and published
				// with CompareExchange, and the loop retries if another thread changed the field
				// in between.
				AspectAttribute aspectAttribute = contextException;
				AspectAttribute aspectAttribute2;
				do
				{
					aspectAttribute2 = aspectAttribute;
					AspectAttribute value2 = (AspectAttribute)Delegate.Combine(aspectAttribute2, value);
					aspectAttribute = Interlocked.CompareExchange(ref contextException, value2, aspectAttribute2);
				}
				while ((object)aspectAttribute != aspectAttribute2);
			}
			remove
			{
				AspectAttribute aspectAttribute = contextException;
				AspectAttribute aspectAttribute2;
				do
				{
					aspectAttribute2 = aspectAttribute;
					AspectAttribute value2 = (AspectAttribute)Delegate.Remove(aspectAttribute2, value);
					aspectAttribute = Interlocked.CompareExchange(ref contextException, value2, aspectAttribute2);
				}
				while ((object)aspectAttribute != aspectAttribute2);
			}
		}

		public event EventHandler<PacketInformation> OnPacketResponse
		{
			add
			{
				// Same compare-and-swap pattern as ContextException, so handlers can be added and
				// removed from any thread.
				EventHandler<PacketInformation> eventHandler = packetResponse;
				EventHandler<PacketInformation> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<PacketInformation> value2 = (EventHandler<PacketInformation>)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref packetResponse, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<PacketInformation> eventHandler = packetResponse;
				EventHandler<PacketInformation> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<PacketInformation> value2 = (EventHandler<PacketInformation>)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref packetResponse, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
		}

		public void EnsureStarted()
		{
			// Only the first call starts the generator; later calls return at once.
			if (!isStarted)
			{
				isStarted = true;
				Start();
			}
		}

		public void Start()
		{
			// All of these fields must exist before the two tasks below read them, which is why
			// the tasks are started last.
			networkInfoCache = new Dictionary<string, NetworkInfo>();
			// Seeding with the managed thread id means the same thread id gives the same starting
			// sequence number.
			sequenceSeed = new Random(Thread.CurrentThread.ManagedThreadId).Next();
			ipIdentification = (ushort)Thread.CurrentThread.ManagedThreadId;
			cancellation = new CancellationTokenSource();
			timeoutSignal = new AutoResetEvent(false);
			// ProcessTimeouts and RunSendThread each run on their own long-running task until
			// Stop.
			Task.Factory.StartNew(ProcessTimeouts, TaskCreationOptions.LongRunning);
			Task.Factory.StartNew(RunSendThread, TaskCreationOptions.LongRunning);
			// Any address change empties the cache, so the next probe rediscovers addresses and
			// gateway MACs.
			NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
		}

		private void OnNetworkAddressChanged(object sender, EventArgs e)
		{
			lock (networkInfoCache)
			{
				networkInfoCache.Clear();
			}
		}

		public void Stop()
		{
			if (isStarted)
			{
				// Wakes the timeout loop so it notices the cancellation instead of waiting with no
				// deadline.
				timeoutSignal.Set();
				cancellation.Cancel();
				// Ends the send task's consuming loop once the queue is empty; after this, TryAdd
				// in SendPackets throws InvalidOperationException.
				sendQueue.CompleteAdding();
				lock (networkInfoCache)
				{
					foreach (KeyValuePair<string, NetworkInfo> item in networkInfoCache)
					{
						PcapDevice packetCommunicator = item.Value.PacketCommunicator;
						packetCommunicator.StopCapture();
					}
				}
			}
		}

		private uint NextSequenceNumber()
		{
			// The uint cast keeps the 32-bit pattern: incrementing int.MaxValue wraps to
			// int.MinValue, which becomes 2147483648, still a valid sequence number.
			return (uint)Interlocked.Increment(ref sequenceSeed);
		}

		private void ReleasePort(ushort port)
		{
			// Closes the holding socket only while the port is still reserved, so releasing the
			// same port twice does nothing.
			if (boundSockets.TryRemove(port, out var value))
			{
				value.Close();
				value.Dispose();
			}
		}

		private ushort ReservePort(IPAddress localAddress)
		{
			// Binding to port 0 lets the OS choose a free port; the socket stays open in
			// boundSockets so no other socket gets that port while the probe is pending.
			Socket socket = new Socket(SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
			socket.Bind(new IPEndPoint(localAddress, 0));
			ushort num = (ushort)DiskEventArgs.ReduceMethod(socket.LocalEndPoint).Port;
			boundSockets.TryAdd(num, socket);
			return num;
		}

		public void SendPackets(params PacketInformation[] packetRequests)
		{
			PacketInformation[] array = packetRequests;
			for (int i = 0; i < (int)MenuItemList.ReduceMethod(array); i++)
			{
				PacketInformation item = array[i];
				// Only queues the request; the send task does the sending.
				sendQueue.TryAdd(item);
			}
		}

		private void ProcessSendQueue()
		{
			Thread.CurrentThread.Name = string.Format(ImageStream.ReduceMethod(46222), ImageStream.ReduceMethod(46267));
			try
			{
				// Blocks until an item arrives, or until the queue is marked complete and is
				// empty.
				foreach (PacketInformation item in sendQueue.GetConsumingEnumerable())
				{
					try
					{
						SendSyn(item);
					}
					catch (OperationCanceledException)
					{
						break;
					}
					catch (Exception ex)
					{
						// A request that fails to send is reported to OnPacketResponse as timed
						// out, and the exception then goes to ContextException with the request's
						// CollectorID.
						item.SetDidTimeout();
						packetResponse(this, item);
						contextException(ex, item.CollectorID);
					}
				}
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex2)
			{
				contextException(ex2, ConditionStream.keywordsList);
			}
		}

		private void SendSyn(PacketInformation request)
		{
			SaveBuilder(request.TargetAddress, out NetworkInfo networkInfo);
			BuildHeaders(networkInfo, request, out EthernetPacket ethernetPacket, out IPPacket ipPacket);
			// Source port 0 is a placeholder that ReservePort replaces below.
			TcpPacket tcpPacket = new TcpPacket(0, StoreManager.ReduceMethod(request))
			{
				SequenceNumber = NextSequenceNumber(),
				AcknowledgmentNumber = 0u,
				Synchronize = true,
				WindowSize = 100
			};
			// Default payload, replaced only when PacketSize is larger than the header allowance.
			byte[] array = StoreEventArgs.keywordsList;
			if (request.TargetAddress.AddressFamily == AddressFamily.InterNetwork)
			{
				tcpPacket.SourcePort = ReservePort(networkInfo.SourceIPAddressIPv4);
				if (request.PacketSize > IPv4HeaderLength)
				{
					array = DockingPaneLoader.UncheckGroup(request.PacketSize - IPv4HeaderLength, request.Cargo);
				}
			}
			else
			{
				tcpPacket.SourcePort = ReservePort(networkInfo.SourceIPAddressIPv6);
				if (request.PacketSize > IPv6HeaderLength)
				{
					array = DockingPaneLoader.UncheckGroup(request.PacketSize - IPv6HeaderLength, request.Cargo);
				}
			}
			if (array != null)
			{
				tcpPacket.PayloadData = array;
			}
			// Packets are chained before checksums are computed, because the TCP checksum covers
			// the IP pseudo-header and needs the IP parent. Updates then run from the innermost
			// packet outward, so lengths are set before the outer headers read them.
			ipPacket.PayloadPacket = tcpPacket;
			ethernetPacket.PayloadPacket = ipPacket;
			tcpPacket.UpdateCalculatedValues();
			tcpPacket.UpdateTcpChecksum();
			ipPacket.UpdateCalculatedValues();
			DirectoryDictionary.ReduceMethod(ipPacket)?.UpdateIPChecksum();
			ethernetPacket.UpdateCalculatedValues();
			// Registered before sending so that the captured outgoing SYN, which can arrive right
			// after SendPacket, finds the request.
			pendingRequests.TryAdd(tcpPacket.SourcePort, request);
			ethernetPacket.ToString();
			networkInfo.PacketCommunicator.SendPacket(ethernetPacket);
		}

		private void SendReset(PacketInformation request, TcpPacket reply)
		{
			SaveBuilder(request.TargetAddress, out NetworkInfo networkInfo);
			BuildHeaders(networkInfo, request, out EthernetPacket ethernetPacket, out IPPacket ipPacket);
			// Answers a SYN-ACK from the probe's own reserved port, which is the reply's
			// destination port. A SYN-ACK with seq 5000 and ack 1001 gets a RST with seq 1001 and
			// ack 5001.
			TcpPacket tcpPacket = new TcpPacket(reply.DestinationPort, StoreManager.ReduceMethod(request))
			{
				SequenceNumber = reply.AcknowledgmentNumber,
				AcknowledgmentNumber = reply.SequenceNumber + 1,
				Reset = true,
				WindowSize = 100
			};
			ipPacket.PayloadPacket = tcpPacket;
			ethernetPacket.PayloadPacket = ipPacket;
			tcpPacket.UpdateCalculatedValues();
			tcpPacket.UpdateTcpChecksum();
			ipPacket.UpdateCalculatedValues();
			DirectoryDictionary.ReduceMethod(ipPacket)?.UpdateIPChecksum();
			ethernetPacket.UpdateCalculatedValues();
			networkInfo.PacketCommunicator.SendPacket(ethernetPacket);
		}

		private void HandleCapture(RawCapture capture)
		{
			IPPacket ipPacket = ComponentStack.ReduceMethod(Packet.ParsePacket(capture.LinkLayerType, capture.Data).PayloadPacket);
			if (ipPacket.Version == IPVersion.IPv4)
			{
				if (ipPacket.Protocol == PacketDotNet.ProtocolType.Icmp)
				{
					IcmpV4Packet iCMPv4Packet = FormConverter.ReduceMethod(ipPacket.PayloadPacket);
					if ((int)iCMPv4Packet.TypeCode == TimeExceededTypeCode)
					{
						// ICMP payload data starts at the quoted IPv4 header; skipping a 20-byte
						// header lands on the quoted TCP source port.
						ushort uInt = EndianBitConverter.Big.ToUInt16(iCMPv4Packet.PayloadData, 20);
						// TryRemove lets each request complete only once, even if more replies for
						// the same port arrive.
						if (pendingRequests.TryRemove(uInt, out PacketInformation value))
						{
							value.SetDidReplyAtDate(capture.Timeval.Date);
							value.SetReplyAddress(ipPacket.SourceAddress);
							ReleasePort(uInt);
							packetResponse(this, value);
						}
					}
				}
				else if (ipPacket.Protocol == PacketDotNet.ProtocolType.Tcp)
				{
					TcpPacket tcpPacket = NetworkSite.ReduceMethod(ipPacket.PayloadPacket);
					// A SYN whose source port is pending is the probe itself seen leaving the
					// interface. It stamps the send time and wakes the timeout loop to pick up the
					// new deadline, and the request stays pending.
					if (tcpPacket.Synchronize && pendingRequests.TryGetValue(tcpPacket.SourcePort, out PacketInformation value2))
					{
						value2.SetSentAtDate(capture.Timeval.Date, MethodSet.ReduceMethod());
						timeoutSignal.Set();
						return;
					}
					// A SYN-ACK is addressed to the probe's port, so the lookup uses
					// DestinationPort.
					if (tcpPacket.Synchronize && tcpPacket.Acknowledgment && pendingRequests.TryRemove(tcpPacket.DestinationPort, out value2))
					{
						value2.SetDidReplyAtDate(capture.Timeval.Date);
						value2.SetReplyAddress(ipPacket.SourceAddress);
						SendReset(value2, tcpPacket);
						packetResponse(this, value2);
						ReleasePort(tcpPacket.DestinationPort);
					}
				}
			}
			else if (ipPacket.Version == IPVersion.IPv6)
			{
				if (ipPacket.Protocol == PacketDotNet.ProtocolType.IcmpV6)
				{
					IcmpV6Packet iCMPv6Packet = DialogFactory.ReduceMethod(ipPacket.PayloadPacket);
					ByteArraySegment byteArraySegment = iCMPv6Packet.BytesSegment;
					// 8 bytes of ICMPv6 header plus a 40-byte quoted IPv6 header put the quoted
					// TCP source port at offset 48.
					ushort uInt = EndianBitConverter.Big.ToUInt16(byteArraySegment.Bytes, byteArraySegment.Offset + 48);
					// The port is read first, but only Time Exceeded completes a request; other
					// ICMPv6 messages are ignored.
					if (iCMPv6Packet.Type == IcmpV6Type.TimeExceeded && pendingRequests.TryRemove(uInt, out PacketInformation value3))
					{
						value3.SetDidReplyAtDate(capture.Timeval.Date);
						value3.SetReplyAddress(ipPacket.SourceAddress);
						ReleasePort(uInt);
						packetResponse(this, value3);
					}
				}
				else if (ipPacket.Protocol == PacketDotNet.ProtocolType.Tcp)
				{
					TcpPacket tcpPacket2 = NetworkSite.ReduceMethod(ipPacket.PayloadPacket);
					if (tcpPacket2.Synchronize && pendingRequests.TryGetValue(tcpPacket2.SourcePort, out PacketInformation value4))
					{
						value4.SetSentAtDate(capture.Timeval.Date, MethodSet.ReduceMethod());
						timeoutSignal.Set();
						return;
					}
					if (tcpPacket2.Synchronize && tcpPacket2.Acknowledgment && pendingRequests.TryRemove(tcpPacket2.DestinationPort, out value4))
					{
						value4.SetDidReplyAtDate(capture.Timeval.Date);
						value4.SetReplyAddress(ipPacket.SourceAddress);
						SendReset(value4, tcpPacket2);
						ReleasePort(tcpPacket2.DestinationPort);
						packetResponse(this, value4);
					}
				}
			}
		}

		private NetworkInfo GetNetworkInfo(NetworkInterface networkInterface)
		{
			NetworkInfo value;
			// Lookup and construction share one lock, so two callers cannot both build an entry
			// for the same interface Id.
			lock (networkInfoCache)
			{
				if (networkInfoCache.TryGetValue(networkInterface.Id, out value))
				{
					return value;
				}
				value = new NetworkInfo();
				LibPcapLiveDevice winPcapDevice = FindCaptureDevice(networkInterface);
				// Capture starts here, before the addresses are read, so replies are delivered
				// from this point on.
				this.OpenCaptureDevice(winPcapDevice);
				value.PacketCommunicator = winPcapDevice;
				value.SourceMacAddress = networkInterface.GetPhysicalAddress();
				value.SourceIPAddressIPv4 = DockingPaneLoader.ReduceMethod(networkInterface, AddressFamily.InterNetwork);
				value.SourceIPAddressIPv6 = DockingPaneLoader.ReduceMethod(networkInterface, AddressFamily.InterNetworkV6);
				if (value.SourceIPAddressIPv4 != null)
				{
					PhysicalAddress physicalAddress = ResolveGatewayMacAddress(networkInterface, AddressFamily.InterNetwork);
					if (physicalAddress != null)
					{
						value.GatewayMacAddressIPv4 = physicalAddress;
					}
				}
				if (value.SourceIPAddressIPv6 != null)
				{
					PhysicalAddress physicalAddress = ProcessConverter.keywordsList;
					try
					{
						// Errors from the IPv6 attempt are swallowed so that the fallback below
						// still runs.
						physicalAddress = ResolveGatewayMacAddress(networkInterface, AddressFamily.InterNetworkV6);
					}
					catch
					{
					}
					// With no IPv6 gateway MAC, IPv6 frames are addressed to the IPv4 gateway's
					// MAC.
					if (physicalAddress == null)
					{
						physicalAddress = ResolveGatewayMacAddress(networkInterface, AddressFamily.InterNetwork);
					}
					if (physicalAddress != null)
					{
						value.GatewayMacAddressIPv6 = physicalAddress;
					}
				}
				networkInfoCache.Add(networkInterface.Id, value);
			}
			// These checks run on cached entries as well as new ones, so an entry can throw on
			// every lookup, not only when it is built.
			if (!value.ReduceMethod)
			{
				if (value.UncheckGroup)
				{
					if (value.SourceIPAddressIPv4 == null && value.SourceIPAddressIPv6 == null)
					{
						throw new NetworkInterfaceDiscoveryException(ImageStream.ReduceMethod(46397), NetworkInterfaceDiscoveryException.DiscoveryFailureType.NoUsableIPStack);
					}
					if (value.SourceIPAddressIPv4 != null)
					{
						throw new NetworkInterfaceDiscoveryException(ImageStream.ReduceMethod(46555), NetworkInterfaceDiscoveryException.DiscoveryFailureType.NoUsableIPStack);
					}
					if (value.SourceIPAddressIPv6 != null)
					{
						throw new NetworkInterfaceDiscoveryException(ImageStream.ReduceMethod(46697), NetworkInterfaceDiscoveryException.DiscoveryFailureType.NoUsableIPStack);
					}
				}
			}
			return value;
		}

		private void BuildHeaders(NetworkInfo networkInfo, PacketInformation request, out EthernetPacket ethernetPacket, out IPPacket ipPacket)
		{
			if (request.TargetAddress.AddressFamily == AddressFamily.InterNetwork)
			{
				if (!networkInfo.ReduceMethod)
				{
					throw new Exception(ImageStream.ReduceMethod(46839));
				}
				// Frames go to the gateway's MAC rather than the target's, so every probe leaves
				// through the gateway.
				ethernetPacket = new EthernetPacket(networkInfo.SourceMacAddress, networkInfo.GatewayMacAddressIPv4, EthernetType.None);
				IPv4Packet iPv4Packet = new IPv4Packet(networkInfo.SourceIPAddressIPv4, request.TargetAddress)
				{
					Id = ipIdentification
				};
				iPv4Packet.Protocol = PacketDotNet.ProtocolType.Tcp;
				// Hop becomes the TTL, which makes the router where it runs out answer with Time
				// Exceeded.
				iPv4Packet.TimeToLive = (int)request.Hop;
				iPv4Packet.TypeOfService = (int)request.ToS;
				ipPacket = iPv4Packet;
			}
			else
			{
				if (!networkInfo.UncheckGroup)
				{
					throw new Exception(ImageStream.ReduceMethod(47039));
				}
				ethernetPacket = new EthernetPacket(networkInfo.SourceMacAddress, networkInfo.GatewayMacAddressIPv6, EthernetType.None);
				IPv6Packet iPv6Packet = new IPv6Packet(networkInfo.SourceIPAddressIPv6, request.TargetAddress);
				iPv6Packet.HopLimit = (int)request.Hop;
				iPv6Packet.NextHeader = PacketDotNet.ProtocolType.Tcp;
				iPv6Packet.TrafficClass = (int)request.ToS;
				ipPacket = iPv6Packet;
			}
		}

		private string FormatMacAddress(byte[] macAddress)
		{
			// Takes at most the first 6 bytes, formats each one and joins them with a separator.
			return string.Join(ImageStream.ReduceMethod(8768), System.Linq.Enumerable.Select(System.Linq.Enumerable.Take(macAddress, 6), part => part.ToString(ImageStream.ReduceMethod(10257))));
		}

		private PhysicalAddress ResolveGatewayMacAddress(NetworkInterface networkInterface, AddressFamily addressFamily)
		{
			IPAddress iPAddress = DockingPaneLoader.ReduceMethod(networkInterface, addressFamily);
			System.Net.NetworkInformation.IPInterfaceProperties iPProperties = networkInterface.GetIPProperties();
			GatewayIPAddressInformationCollection gatewayAddresses = iPProperties.GatewayAddresses;
			// Uses the first gateway of the requested family; with none there is nothing to
			// resolve.
			IPAddress iPAddress2 = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Select(gatewayAddresses, gateway => gateway.Address), address => address.AddressFamily == addressFamily);
			if (iPAddress2 == null)
			{
				return null;
			}
			// The neighbour table of Linux lists IPv4 neighbours only; an IPv6 gateway falls back to
			// the IPv4 gateway's MAC above.
			if (addressFamily != AddressFamily.InterNetwork)
			{
				return null;
			}
			// Up to 10 rounds, 100 ms apart, so roughly one second at most before giving up.
			for (int attempt = 0; attempt < 10; attempt++)
			{
				// /proc/net/arp: IP address, HW type, flags, HW address, mask, device; flags 0x2
				// marks a resolved entry.
				foreach (string line in System.Linq.Enumerable.Skip(System.IO.File.ReadAllLines("/proc/net/arp"), 1))
				{
					string[] fields = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (fields.Length >= 6 && fields[0] == iPAddress2.ToString() && fields[5] == networkInterface.Name && (Convert.ToInt32(fields[2], 16) & 2) != 0)
					{
						// PhysicalAddress.Parse takes hyphen-separated hex, so "aa:bb:cc:dd:ee:ff"
						// becomes "AA-BB-CC-DD-EE-FF".
						return PhysicalAddress.Parse(fields[3].Replace(':', '-').ToUpperInvariant());
					}
				}
				// No entry yet: a datagram to the gateway makes the kernel resolve it.
				using (Socket trigger = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp))
				{
					trigger.Bind(new IPEndPoint(iPAddress, 0));
					// Port 9 is the discard port; only the resulting neighbour lookup matters, not
					// whether the datagram is delivered.
					trigger.SendTo(new byte[1], new IPEndPoint(iPAddress2, 9));
				}
				Thread.Sleep(100);
			}
			// Not resolved: treated as "no gateway MAC" rather than as a failure.
			return null;
		}

		private LibPcapLiveDevice FindCaptureDevice(NetworkInterface networkInterface)
		{
			// A device matches when its pcap name contains the interface Id; the first match is
			// used.
			LibPcapLiveDevice result = System.Linq.Enumerable.FirstOrDefault(CaptureDeviceList.Instance, captureDevice => captureDevice.Name.Contains(networkInterface.Id)) as LibPcapLiveDevice;
			if (result == null)
			{
				throw new NetworkInterfaceDiscoveryException(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(47239), networkInterface.Id), NetworkInterfaceDiscoveryException.DiscoveryFailureType.LivePacketDeviceMatch);
			}
			return result;
		}

		private void OpenCaptureDevice(LibPcapLiveDevice device)
		{
			// Opens with a 1000 ms read timeout, and MaxResponsiveness asks pcap to deliver
			// packets without buffering delay.
			device.Open(DeviceModes.MaxResponsiveness, 1000);
			// Probes are built as Ethernet frames, so any other link type is rejected.
			if (device.LinkType != LinkLayers.Ethernet)
			{
				throw new Exception(ImageStream.ReduceMethod(47354));
			}
			string text = ImageStream.ReduceMethod(47445);
			// The filter is set before StartCapture, so only matching packets ever reach
			// OnPacketArrival.
			device.Filter = text;
			device.OnPacketArrival += OnPacketArrival;
			device.StartCapture();
		}

		private void ProcessTimeouts()
		{
			Thread.CurrentThread.Name = string.Format(ImageStream.ReduceMethod(44350), ImageStream.ReduceMethod(46267));
			// Each pass expires due requests and finds the nearest future deadline. With now =
			// 1000 and timestamps 0, 900, 1300 and 1500, the 900 entry expires, 0 is skipped, and
			// the loop waits 300 ticks.
			while (!cancellation.IsCancellationRequested)
			{
				List<ushort> list = new List<ushort>();
				long num = MethodSet.ReduceMethod();
				long num2 = long.MaxValue;
				foreach (KeyValuePair<ushort, PacketInformation> item in pendingRequests)
				{
					long timeoutTimestamp = item.Value.TimeoutTimestamp;
					// A TimeoutTimestamp of 0 has no deadline yet, so that request is neither
					// expired nor counted for the wait.
					if (timeoutTimestamp == 0L)
					{
						continue;
					}
					if (timeoutTimestamp <= num)
					{
						list.Add(item.Key);
					}
					else if (timeoutTimestamp < num2)
					{
						num2 = timeoutTimestamp;
					}
				}
				foreach (ushort item2 in list)
				{
					ReleasePort(item2);
					// TryRemove decides whether this loop or a reply handler reports the request,
					// so it is reported only once.
					if (pendingRequests.TryRemove(item2, out PacketInformation value))
					{
						value.SetDidTimeout();
						packetResponse?.Invoke(this, value);
					}
				}
				if (num2 > num)
				{
					if (num2 == long.MaxValue)
					{
						// Nothing is armed: the loop sleeps until a captured SYN or Stop sets the
						// signal.
						timeoutSignal.WaitOne();
						continue;
					}
					// The gap between deadline and now is used as ticks; an early Set wakes the
					// loop sooner.
					TimeSpan t = TimeSpan.FromTicks(num2 - num);
					timeoutSignal.WaitOne(t);
				}
			}
		}

		private void RunSendThread()
		{
			// ThreadPrioritySetter is called directly, so it must be assigned before Start;
			// otherwise the send task fails before it reads the queue.
			ThreadPrioritySetter();
			ProcessSendQueue();
		}

		private void OnPacketArrival(object sender, PacketCapture e)
		{
			try
			{
				// Exceptions are swallowed so that an unexpected frame or a failing handler cannot
				// break the capture callback.
				HandleCapture(e.GetPacket());
			}
			catch
			{
			}
		}
	}
}
