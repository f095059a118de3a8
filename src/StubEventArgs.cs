using MiscUtil.Conversion;
using PacketDotNet;
using PacketDotNet.Utils;
using SharpPcap;
using SharpPcap.LibPcap;
using SharpPcap.WinPcap;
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
			public NetworkInterface NetworkInterface
			{
				get;
				set;
			}

			public WinPcapDevice PacketCommunicator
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

			public PhysicalAddress GatewayMacAddressIPv4
			{
				get;
				set;
			}

			public PhysicalAddress GatewayMacAddressIPv6
			{
				get;
				set;
			}
		}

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

		private const int IPv4HeaderLength = 40;

		private const int IPv6HeaderLength = 60;

		private const string WinPcapNotLoadableMessage = "WinPcap Library isn't loadable. Please install it.";

		private const int TimeExceededTypeCode = 0x0B00;

		private decimal packetsSent;

		private Action threadPrioritySetter;

		private AspectAttribute contextException;

		private EventHandler<PacketInformation> packetResponse;

		private bool isStarted;

		private Dictionary<string, NetworkInfo> networkInfoCache;

		private int sequenceSeed;

		private ushort ipIdentification;

		private CancellationTokenSource cancellation;

		private AutoResetEvent timeoutSignal;

		private ConcurrentDictionary<ushort, Socket> boundSockets = new ConcurrentDictionary<ushort, Socket>();

		private ConcurrentDictionary<ushort, PacketInformation> pendingRequests = new ConcurrentDictionary<ushort, PacketInformation>();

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
		/// More than 10 queued requests counts as over-scheduled.
		/// </summary>
		public bool IsOverScheduled => sendQueue.Count > 10;

		public event AspectAttribute ContextException
		{
			add
			{
				// Lock-free subscription is used here: the compare-and-swap retries until no other
				// thread has replaced the delegate in between.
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

		/// <summary>
		/// Start runs only once. isStarted is not reset by Stop.
		/// </summary>
		public void EnsureStarted()
		{
			if (!isStarted)
			{
				isStarted = true;
				Start();
			}
		}

		public void Start()
		{
			networkInfoCache = new Dictionary<string, NetworkInfo>();
			// The seed gives each starting thread a different base for TCP sequence numbers. These
			// are then incremented atomically for each SYN.
			sequenceSeed = new Random(Thread.CurrentThread.ManagedThreadId).Next();
			ipIdentification = (ushort)Thread.CurrentThread.ManagedThreadId;
			cancellation = new CancellationTokenSource();
			timeoutSignal = new AutoResetEvent(false);
			Task.Factory.StartNew(ProcessTimeouts, TaskCreationOptions.LongRunning);
			Task.Factory.StartNew(RunSendThread, TaskCreationOptions.LongRunning);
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
				timeoutSignal.Set();
				cancellation.Cancel();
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

		[DllImport("wpcap", EntryPoint = "pcap_lib_version", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr GetPcapLibVersion();

		private uint NextSequenceNumber()
		{
			return (uint)Interlocked.Increment(ref sequenceSeed);
		}

		/// <summary>
		/// Closing the socket returns the port to the OS. TryRemove ensures the socket is closed
		/// only once.
		/// </summary>
		private void ReleasePort(ushort port)
		{
			if (boundSockets.TryRemove(port, out var value))
			{
				value.Close();
				value.Dispose();
			}
		}

		private ushort ReservePort(IPAddress localAddress)
		{
			Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
			socket.Bind(new IPEndPoint(localAddress, 0));
			ushort num = (ushort)DiskEventArgs.ReduceMethod(socket.LocalEndPoint).Port;
			boundSockets.TryAdd(num, socket);
			return num;
		}

		public void SendPackets(params PacketInformation[] packetRequests)
		{
			PacketInformation[] array = packetRequests;
			for (int i = 0; i < MenuItemList.ReduceMethod(array); i++)
			{
				PacketInformation item = array[i];
				sendQueue.TryAdd(item);
			}
		}

		private void ProcessSendQueue()
		{
			Thread.CurrentThread.Name = string.Format(ImageStream.ReduceMethod(46222), ImageStream.ReduceMethod(46267));
			try
			{
				// The loop blocks until items arrive. It ends when Stop calls CompleteAdding.
				foreach (PacketInformation item in sendQueue.GetConsumingEnumerable())
				{
					try
					{
						// The version call is only a probe that the pcap library loads. If it does
						// not load, the request is reported as timed out instead of being sent.
						Marshal.PtrToStringAnsi(GetPcapLibVersion());
					}
					catch (DllNotFoundException)
					{
						item.SetDidTimeout(ImageStream.ReduceMethod(46296));
						packetResponse(this, item);
						continue;
					}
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
			BuildHeaders(networkInfo, request, out EthernetPacket ethernetPacket, out IpPacket ipPacket);
			// The destination port comes from the request, and the source port is set below once a
			// local port is reserved. The SYN flag with a zero acknowledgment number makes this
			// the opening segment of a handshake.
			TcpPacket tcpPacket = new TcpPacket(0, StoreManager.ReduceMethod(request))
			{
				SequenceNumber = NextSequenceNumber(),
				AcknowledgmentNumber = 0u,
				Syn = true,
				WindowSize = 100
			};
			byte[] array = StoreEventArgs.keywordsList;
			if (request.TargetAddress.AddressFamily == AddressFamily.InterNetwork)
			{
				// Binding a real socket to an ephemeral port keeps the OS from giving that port to
				// another connection while the probe is pending. The port is also the key that
				// matches replies back to this request.
				tcpPacket.SourcePort = ReservePort(networkInfo.SourceIPAddressIPv4);
				// 40 is a 20-byte IPv4 header plus a 20-byte TCP header, so only the bytes above
				// that become payload. For example, a PacketSize of 64 gives 24 payload bytes, and
				// a size of 40 or less sends none.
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
					// 60 is a 40-byte IPv6 header plus a 20-byte TCP header. For example, a
					// PacketSize of 100 gives 40 payload bytes.
					array = DockingPaneLoader.UncheckGroup(request.PacketSize - IPv6HeaderLength, request.Cargo);
				}
			}
			if (array != null)
			{
				tcpPacket.PayloadData = array;
			}
			// The payload must be attached before the lengths and checksums are computed, because
			// they cover the whole chain. The TCP checksum needs the IP addresses from its parent
			// packet.
			ipPacket.PayloadPacket = tcpPacket;
			ethernetPacket.PayloadPacket = ipPacket;
			tcpPacket.UpdateCalculatedValues();
			tcpPacket.UpdateTCPChecksum();
			ipPacket.UpdateCalculatedValues();
			DirectoryDictionary.ReduceMethod(ipPacket)?.UpdateIPChecksum();
			ethernetPacket.UpdateCalculatedValues();
			// The request is registered before sending so that the capture thread, which may see
			// the packet at once, can find it by source port.
			pendingRequests.TryAdd(tcpPacket.SourcePort, request);
			ethernetPacket.ToString();
			networkInfo.PacketCommunicator.SendPacket(ethernetPacket);
		}

		private void SendReset(PacketInformation request, TcpPacket reply)
		{
			SaveBuilder(request.TargetAddress, out NetworkInfo networkInfo);
			BuildHeaders(networkInfo, request, out EthernetPacket ethernetPacket, out IpPacket ipPacket);
			// The RST takes its sequence number from the reply's acknowledgment number, and
			// acknowledges the reply's SYN, which counts as one sequence number. The target then
			// accepts the reset as belonging to the connection it opened.
			TcpPacket tcpPacket = new TcpPacket(reply.DestinationPort, StoreManager.ReduceMethod(request))
			{
				SequenceNumber = reply.AcknowledgmentNumber,
				AcknowledgmentNumber = reply.SequenceNumber + 1,
				Rst = true,
				WindowSize = 100
			};
			ipPacket.PayloadPacket = tcpPacket;
			ethernetPacket.PayloadPacket = ipPacket;
			tcpPacket.UpdateCalculatedValues();
			tcpPacket.UpdateTCPChecksum();
			ipPacket.UpdateCalculatedValues();
			DirectoryDictionary.ReduceMethod(ipPacket)?.UpdateIPChecksum();
			ethernetPacket.UpdateCalculatedValues();
			networkInfo.PacketCommunicator.SendPacket(ethernetPacket);
		}

		private void HandleCapture(RawCapture capture)
		{
			IpPacket ipPacket = ComponentStack.ReduceMethod(Packet.ParsePacket(capture.LinkLayerType, capture.Data).PayloadPacket);
			if (ipPacket.Version == IpVersion.IPv4)
			{
				if (ipPacket.Protocol == IPProtocolType.ICMP)
				{
					ICMPv4Packet iCMPv4Packet = FormConverter.ReduceMethod(ipPacket.PayloadPacket);
					if ((int)iCMPv4Packet.TypeCode == TimeExceededTypeCode)
					{
						// For a time-exceeded reply, the ICMP payload holds the original IP header
						// and then the start of the original TCP header. Offset 20 is the TCP
						// source port, provided that header is 20 bytes with no options.
						ushort uInt = EndianBitConverter.Big.ToUInt16(iCMPv4Packet.PayloadData, 20);
						// TryRemove ensures only one of a reply, a timeout or a duplicate reply
						// completes a request.
						if (pendingRequests.TryRemove(uInt, out PacketInformation value))
						{
							value.SetDidReplyAtDate(capture.Timeval.Date);
							value.SetReplyAddress(ipPacket.SourceAddress);
							ReleasePort(uInt);
							packetResponse(this, value);
						}
					}
				}
				else if (ipPacket.Protocol == IPProtocolType.TCP)
				{
					TcpPacket tcpPacket = NetworkSite.ReduceMethod(ipPacket.PayloadPacket);
					// A SYN whose source port is pending is our own outgoing probe seen by the
					// capture. Its capture time becomes the send time, which starts the timeout
					// clock.
					if (tcpPacket.Syn && pendingRequests.TryGetValue(tcpPacket.SourcePort, out PacketInformation value2))
					{
						value2.SetSentAtDate(capture.Timeval.Date, MethodSet.ReduceMethod());
						// Wakes the timeout thread so it can recompute its wait with the newly
						// armed deadline.
						timeoutSignal.Set();
						return;
					}
					// A SYN-ACK is addressed to our reserved port, so it is looked up by
					// destination port.
					if (tcpPacket.Syn && tcpPacket.Ack && pendingRequests.TryRemove(tcpPacket.DestinationPort, out value2))
					{
						value2.SetDidReplyAtDate(capture.Timeval.Date);
						value2.SetReplyAddress(ipPacket.SourceAddress);
						// The local stack never opened this connection, so a reset is sent
						// explicitly to close the target's half-open state.
						SendReset(value2, tcpPacket);
						packetResponse(this, value2);
						ReleasePort(tcpPacket.DestinationPort);
					}
				}
			}
			else if (ipPacket.Version == IpVersion.IPv6)
			{
				if (ipPacket.Protocol == IPProtocolType.ICMPV6)
				{
					ICMPv6Packet iCMPv6Packet = DialogFactory.ReduceMethod(ipPacket.PayloadPacket);
					ByteArraySegment byteArraySegment = iCMPv6Packet.BytesHighPerformance;
					// Offset 48 skips the 8-byte ICMPv6 header and the 40-byte quoted IPv6 header,
					// landing on the original TCP source port.
					ushort uInt = EndianBitConverter.Big.ToUInt16(byteArraySegment.Bytes, byteArraySegment.Offset + 48);
					if (iCMPv6Packet.Type == ICMPv6Types.TimeExceeded && pendingRequests.TryRemove(uInt, out PacketInformation value3))
					{
						value3.SetDidReplyAtDate(capture.Timeval.Date);
						value3.SetReplyAddress(ipPacket.SourceAddress);
						ReleasePort(uInt);
						packetResponse(this, value3);
					}
				}
				else if (ipPacket.Protocol == IPProtocolType.TCP)
				{
					TcpPacket tcpPacket2 = NetworkSite.ReduceMethod(ipPacket.PayloadPacket);
					if (tcpPacket2.Syn && pendingRequests.TryGetValue(tcpPacket2.SourcePort, out PacketInformation value4))
					{
						value4.SetSentAtDate(capture.Timeval.Date, MethodSet.ReduceMethod());
						timeoutSignal.Set();
						return;
					}
					if (tcpPacket2.Syn && tcpPacket2.Ack && pendingRequests.TryRemove(tcpPacket2.DestinationPort, out value4))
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
			// The whole discovery runs under the cache lock, so a capture device is opened at most
			// once per interface id. A network address change clears the cache.
			lock (networkInfoCache)
			{
				if (networkInfoCache.TryGetValue(networkInterface.Id, out value))
				{
					return value;
				}
				value = new NetworkInfo();
				WinPcapDevice winPcapDevice = FindCaptureDevice(networkInterface);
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
						physicalAddress = ResolveGatewayMacAddress(networkInterface, AddressFamily.InterNetworkV6);
					}
					catch
					{
					}
					// When no IPv6 gateway is found, the IPv4 gateway's MAC is used as the
					// next-hop for IPv6 frames on the same link.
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

		private void BuildHeaders(NetworkInfo networkInfo, PacketInformation request, out EthernetPacket ethernetPacket, out IpPacket ipPacket)
		{
			if (request.TargetAddress.AddressFamily == AddressFamily.InterNetwork)
			{
				if (!networkInfo.ReduceMethod)
				{
					throw new Exception(ImageStream.ReduceMethod(46839));
				}
				// Frames are always addressed to the gateway's MAC, so targets on the local subnet
				// are also sent through that MAC.
				ethernetPacket = new EthernetPacket(networkInfo.SourceMacAddress, networkInfo.GatewayMacAddressIPv4, EthernetPacketType.None);
				IPv4Packet iPv4Packet = new IPv4Packet(networkInfo.SourceIPAddressIPv4, request.TargetAddress)
				{
					Id = ipIdentification
				};
				iPv4Packet.Protocol = IPProtocolType.TCP;
				// The hop value becomes the TTL, and routers along the path reply with
				// time-exceeded messages when it runs out.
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
				ethernetPacket = new EthernetPacket(networkInfo.SourceMacAddress, networkInfo.GatewayMacAddressIPv6, EthernetPacketType.None);
				IPv6Packet iPv6Packet = new IPv6Packet(networkInfo.SourceIPAddressIPv6, request.TargetAddress);
				iPv6Packet.HopLimit = (int)request.Hop;
				iPv6Packet.NextHeader = IPProtocolType.TCP;
				iPv6Packet.TrafficClass = (int)request.ToS;
				ipPacket = iPv6Packet;
			}
		}

		private string FormatMacAddress(byte[] macAddress)
		{
			return string.Join(ImageStream.ReduceMethod(8768), System.Linq.Enumerable.Select(System.Linq.Enumerable.Take(macAddress, 6), part => part.ToString(ImageStream.ReduceMethod(10257))));
		}

		private PhysicalAddress ResolveGatewayMacAddress(NetworkInterface networkInterface, AddressFamily addressFamily)
		{
			IPAddress iPAddress = DockingPaneLoader.ReduceMethod(networkInterface, addressFamily);
			System.Net.NetworkInformation.IPInterfaceProperties iPProperties = networkInterface.GetIPProperties();
			GatewayIPAddressInformationCollection gatewayAddresses = iPProperties.GatewayAddresses;
			IPAddress iPAddress2 = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Select(gatewayAddresses, gateway => gateway.Address), address => address.AddressFamily == addressFamily);
			if (iPAddress2 == null)
			{
				return null;
			}
			IpNetRow2 row = default(IpNetRow2);
			row.Address = new byte[28];
			row.PhysicalAddressBytes = new byte[32];
			// The row's address bytes are filled in below from a marshalled copy of the gateway
			// address structure, matching the native row layout of 28 address bytes.
			row.State = NeighborState.Reachable;
			if (addressFamily == AddressFamily.InterNetwork)
			{
				row.InterfaceIndex = (uint)iPProperties.GetIPv4Properties().Index;
				LineLoader lineLoader = new LineLoader(iPAddress2);
				int num = Marshal.SizeOf(lineLoader);
				IntPtr intPtr = Marshal.AllocHGlobal(num);
				Marshal.StructureToPtr(lineLoader, intPtr, fDeleteOld: true);
				Marshal.Copy(intPtr, row.Address, 0, num);
				Marshal.FreeHGlobal(intPtr);
				LineLoader sourceAddress = new LineLoader(iPAddress);
				int num2 = ResolveIpNetEntry2(ref row, ref sourceAddress);
				// Error 67 means the neighbor could not be resolved. This is treated as "no
				// gateway MAC" rather than as a failure.
				if (num2 == 67)
				{
					return null;
				}
				if (num2 != 0)
				{
					throw new Win32Exception(num2);
				}
			}
			else
			{
				row.InterfaceIndex = (uint)iPProperties.GetIPv6Properties().Index;
				AddinQueue gatewayAddress = new AddinQueue(iPAddress2);
				int num3 = Marshal.SizeOf(gatewayAddress);
				IntPtr intPtr2 = Marshal.AllocHGlobal(num3);
				Marshal.StructureToPtr(gatewayAddress, intPtr2, fDeleteOld: true);
				Marshal.Copy(intPtr2, row.Address, 0, num3);
				Marshal.FreeHGlobal(intPtr2);
				AddinQueue sourceAddress2 = new AddinQueue(iPAddress);
				int num4 = ResolveIpNetEntry2(ref row, ref sourceAddress2);
				if (num4 == 67)
				{
					return null;
				}
				// For IPv6, error 87 (invalid parameter) is also treated as unresolved.
				if (num4 == 87)
				{
					return null;
				}
				if (num4 != 0)
				{
					throw new Win32Exception(num4);
				}
			}
			// Only the first six bytes are used, which is the length of an Ethernet MAC address.
			return new PhysicalAddress(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(row.PhysicalAddressBytes, 6)));
		}

		[DllImport("iphlpapi", EntryPoint = "ResolveIpNetEntry2", SetLastError = true)]
		private static extern int ResolveIpNetEntry2(ref IpNetRow2 row, ref LineLoader sourceAddress);

		[DllImport("iphlpapi", EntryPoint = "ResolveIpNetEntry2", SetLastError = true)]
		private static extern int ResolveIpNetEntry2(ref IpNetRow2 row, ref AddinQueue sourceAddress);

		private WinPcapDevice FindCaptureDevice(NetworkInterface networkInterface)
		{
			// Devices are matched by checking whether the pcap device name contains the interface
			// id.
			WinPcapDevice result = OutlineOptions.ReduceMethod(System.Linq.Enumerable.FirstOrDefault(CaptureDeviceList.Instance, captureDevice => captureDevice.Name.Contains(networkInterface.Id)));
			if (result == null)
			{
				throw new NetworkInterfaceDiscoveryException(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(47239), networkInterface.Id), NetworkInterfaceDiscoveryException.DiscoveryFailureType.LivePacketDeviceMatch);
			}
			return result;
		}

		private void OpenCaptureDevice(WinPcapDevice device)
		{
			// The 1000 ms read timeout applies to the capture loop. Only Ethernet links are
			// accepted, because frames are built with Ethernet headers.
			device.Open(OpenFlags.MaxResponsiveness, 1000);
			if (device.LinkType != LinkLayers.Ethernet)
			{
				throw new Exception(ImageStream.ReduceMethod(47354));
			}
			string text = ImageStream.ReduceMethod(47445);
			device.Filter = text;
			// The handler is attached before capture starts, so that no early replies are missed.
			device.OnPacketArrival += OnPacketArrival;
			device.StartCapture();
		}

		private void ProcessTimeouts()
		{
			Thread.CurrentThread.Name = string.Format(ImageStream.ReduceMethod(44350), ImageStream.ReduceMethod(46267));
			while (!cancellation.IsCancellationRequested)
			{
				List<ushort> list = new List<ushort>();
				long num = MethodSet.ReduceMethod();
				long num2 = long.MaxValue;
				foreach (KeyValuePair<ushort, PacketInformation> item in pendingRequests)
				{
					// Zero means the probe has not yet been seen leaving on the wire, so no
					// deadline applies.
					long timeoutTimestamp = item.Value.TimeoutTimestamp;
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
					// The port is released even if a reply won the race and already removed the
					// request.
					ReleasePort(item2);
					if (pendingRequests.TryRemove(item2, out PacketInformation value))
					{
						value.SetDidTimeout();
						packetResponse?.Invoke(this, value);
					}
				}
				// The thread sleeps until the earliest remaining deadline, or indefinitely when
				// nothing is armed. timeoutSignal shortens the wait when a new send arms an
				// earlier deadline, or when Stop is called.
				if (num2 > num)
				{
					if (num2 == long.MaxValue)
					{
						timeoutSignal.WaitOne();
						continue;
					}
					TimeSpan t = TimeSpan.FromTicks(num2 - num);
					timeoutSignal.WaitOne(t);
				}
			}
		}

		private void RunSendThread()
		{
			ThreadPrioritySetter();
			ProcessSendQueue();
		}

		/// <summary>
		/// Exceptions from malformed or unrelated captured packets are swallowed, so that the
		/// capture callback keeps running.
		/// </summary>
		private void OnPacketArrival(object sender, CaptureEventArgs e)
		{
			try
			{
				HandleCapture(e.Packet);
			}
			catch
			{
			}
		}
	}
}
