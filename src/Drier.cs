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
        /// The minimum and maximum hop are both set to the same value, so each run probes exactly
        /// one hop and sends a single query (-q 1); the placeholders are filled in by
        /// FormatCommand.
        /// </summary>
        private const string TracerouteCommand = "traceroute -n -q 1 -P ICMP -w {timeout} -M {hop} -m {hop} {target}";

        private bool isStarted;

        public event XmlFileInvoker ContextException;
        public decimal PacketsSent { get; set; } = 0;
        public Action ThreadPrioritySetter { get; set; }
        public bool IsOverScheduled { get { return (false); } }

        private event EventHandler<PacketInformation> packetResponse;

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

        private string FormatCommand(string template, IPAddress target, TimeSpan timeout, ushort hop, int packetSize)
        {
            // Timeout is rounded to whole seconds, so a 1.4 s timeout becomes "1" and 0.4 s
            // becomes "0". The {packetSize} replacement has no placeholder in TracerouteCommand
            // and leaves it unchanged.
            return template
                .Replace("{timeout}", Math.Round(timeout.TotalSeconds).ToString())
                .Replace("{hop}", hop.ToString())
                .Replace("{target}", target.ToString())
                .Replace("{packetSize}", packetSize.ToString());
        }

        private void ParseReply(PacketInformation packet, string output)
        {
            var parts = output.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A "*" in the address column means no reply arrived within the timeout, so no address
            // or latency is set.
            if (parts[1] == "*")
            {
                packet.SetDidTimeout();
                return;
            }

            var address = IPAddress.Parse(parts[1]);
            // float.Parse uses the current culture, so the decimal separator printed by the tool
            // has to match it.
            var timing = float.Parse(parts[2]);
            packet.SetLatency(timing);
            packet.SetReplyAddress(address);
        }
        /// <summary>
        /// async void: callers cannot await completion, and exceptions are handled per request
        /// inside the loop. Requests run one after another, each waiting for its process's first
        /// output line before the next starts.
        /// </summary>
        public async void SendPackets(params PacketInformation[] packetRequests)
        {
            foreach (var packetRequest in packetRequests)
            {
                try
                {
                    var commandString = FormatCommand(TracerouteCommand,
                        packetRequest.TargetAddress, packetRequest.Timeout, packetRequest.Hop, packetRequest.PacketSize);
                    // Splits only at the first space, so the program name is taken as the command
                    // and the whole remainder, spaces included, is passed as one argument string.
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

                    // Only the first line of standard output is read; standard error is redirected
                    // but never read.
                    var processOutput = await ProcessRunner.StandardOutput.ReadLineAsync();

                    ParseReply(packetRequest, processOutput);
                    // Subscribers are raised only after the reply has been parsed into the same
                    // request object.
                    if (packetResponse != null)
                    {
                        packetResponse(this, packetRequest);
                    }

                }
                catch (Exception e) { ContextException(e, packetRequest.CollectorID); }
            }
        }
    }

    public class FileProvider : SettingsBase, IPacketGeneratorSettings
    {
    }

    public class Drive : SettingsBase, IPacketGeneratorSettings
    {
    }

    public static class ProjectToken
    {
        const string ws2_32 = "ws2_32";
        const string closesocket = "closesocket";

        /// Return Type: HANDLE->UINT_PTR->unsigned int
        ///af: int
        ///type: int
        ///protocol: int
        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "socket", SetLastError = true)]
        public static extern System.IntPtr ClearTextFile(System.Net.Sockets.AddressFamily addressFamily, System.Net.Sockets.SocketType socketType, System.Net.Sockets.ProtocolType protocolType);


        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "socket", SetLastError = true)]
        public static extern System.IntPtr ClearTextFile(int addressFamily, int socketType, int protocolType);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "setsockopt", SetLastError = true)]
        public static extern int CopyPciture(System.IntPtr socket, System.Net.Sockets.SocketOptionLevel level, System.Net.Sockets.SocketOptionName optionName, ref System.Int32 optionValue, int optionLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "setsockopt", SetLastError = true)]
        public static extern int CopyPciture(System.IntPtr socket, System.Net.Sockets.SocketOptionLevel level, int optionName, ref System.Int32 optionValue, int optionLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "setsockopt", SetLastError = true)]
        public static extern int CopyPciture(System.IntPtr socket, int level, int optionName, ref System.Int32 optionValue, int optionLength);

        /// Return Type: int
        ///s: UINT_PTR->unsigned int
        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = closesocket, SetLastError = true)]
        public static extern int PrintBitmap(System.IntPtr socket);

        /// Return Type: int
        ///s: UINT_PTR->unsigned int
        ///buf: char*
        ///len: int
        ///flags: int
        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "send", SetLastError = true)]
        public static extern int IncreaseTextFile(System.IntPtr socket, byte[] buffer, int length,
            int flags);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "sendto", SetLastError = true)]
        public static extern int ClearBookmark(System.IntPtr socket, byte[] buffer, int length, int flags,
            ref ClientSet address, int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "sendto", SetLastError = true)]
        public static extern int ClearBookmark(System.IntPtr socket, byte[] buffer, int length, int flags,
            ref ClientOptions address, int addressLength);

        /// Return Type: int
        ///s: UINT_PTR->unsigned int
        ///buf: char*
        ///len: int
        ///flags: int
        ///from: sockaddr*
        ///fromlen: int*
        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "recvfrom", SetLastError = true)]
        public static extern int BatchBuildPage(System.IntPtr socket, byte[] buffer, int length, int flags,
            ref ClientOptions address,
            ref int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "recvfrom", SetLastError = true)]
        public static extern int BatchBuildPage(System.IntPtr socket, byte[] buffer, int length, int flags,
            ref ClientSet address,
            ref int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "recvmsg", SetLastError = true)]
        public static extern int OpenSelection(System.IntPtr socket, ref DeviceContext message, int flags);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "bind", SetLastError = true)]
        public static extern int SavePlugin(System.IntPtr socket, ref ClientSet address, ref int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "bind", SetLastError = true)]
        public static extern int SavePlugin(System.IntPtr socket, ref ClientSet address, int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "bind", SetLastError = true)]
        public static extern int SavePlugin(System.IntPtr socket, ref ClientOptions address, ref int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "bind", SetLastError = true)]
        public static extern int SavePlugin(System.IntPtr socket, ref ClientOptions address, int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "getsockname", SetLastError = true)]
        public static extern int EditReference(System.IntPtr socket, ref ClientSet address, ref int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "getsockname", SetLastError = true)]
        public static extern int EditReference(System.IntPtr socket, ref ClientOptions address, ref int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "connect", SetLastError = true)]
        public static extern int ViewResource(System.IntPtr socket, ref ClientSet address, int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "connect", SetLastError = true)]
        public static extern int ViewResource(System.IntPtr socket, ref ClientOptions address, int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute("libc", EntryPoint = "strerror", SetLastError = true)]
        public static extern System.IntPtr AddNode(int errorNumber);

        /// <summary>
        /// Reverses byte order on little-endian hosts through the int overload, for example
        /// 0x00000001 becomes 0x01000000; the cast keeps every bit of the value.
        /// </summary>
        public static uint CheckTextFile(uint value)
        {
            return (uint)IPAddress.HostToNetworkOrder((int)value);
        }

        /// <summary>
        /// Returns the port big-endian regardless of host order, for example 33434 (0x829A) gives
        /// bytes { 0x82, 0x9A }. Values above 65535 are truncated by the UInt16 cast.
        /// </summary>
        public static byte[] RebuildMenuItem(int port)
        {
            byte[] portBytes = BitConverter.GetBytes((UInt16)port);
            byte[] networkPortBytes = new byte[2];
            networkPortBytes[0] = portBytes[1];
            networkPortBytes[1] = portBytes[0];
            return (networkPortBytes);
        }

        /// <summary>
        /// Turns a negative native result into an exception carrying the last error code, and its
        /// text when strerror returns one; zero and positive results pass through.
        /// </summary>
        private static void AddCondition(int result, [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
        {
            if (result < 0)
            {
                var error = Marshal.GetLastWin32Error();
                var errPtr = AddNode(error);
                var errMsg = errPtr == IntPtr.Zero ? "Unknown" : Marshal.PtrToStringAuto(errPtr);
                throw new Exception($"{caller} failed with code {error}: '{errMsg}'");
            }
        }
        /// <summary>
        /// Chooses the address structure by family: InterNetwork uses ClientSet, and any other
        /// family uses ClientOptions. The length is passed by reference to the shared static size
        /// field, which recvfrom may overwrite.
        /// </summary>
        public static int BuildQueue(IntPtr socket, AddressFamily addressFamily, byte[] buffer, out IPAddress address, out ushort port)
        {
            int result;
            if (addressFamily == AddressFamily.InterNetwork)
            {
                ClientSet ipv4Address = new ClientSet();
                result = BatchBuildPage(socket, buffer, buffer.Length, 0, ref ipv4Address,
                    ref ClientSet.currentWrapper);

                port = ipv4Address.CopyPciture();
                address = new IPAddress(ipv4Address.handlerInitialized);
            }
            else
            {
                ClientOptions ipv6Address = new ClientOptions();
                result = BatchBuildPage(socket, buffer, buffer.Length, 0, ref ipv6Address,
                    ref ClientOptions.currentWrapper);
                port = ipv6Address.CopyPciture();
                address = new IPAddress(ipv6Address.handlerInitialized);
            }

            return result;
        }

        /// <summary>
        /// Tries a raw ICMP socket first and, when that returns -1, retries once with a datagram
        /// socket. The datagram attempt does not retry again, so it can still return -1.
        /// </summary>
        public static IntPtr RemoveDisk(System.Net.Sockets.SocketType socketType = System.Net.Sockets.SocketType.Raw)
        {
            IntPtr retVal = ClearTextFile(AddressFamily.InterNetwork, socketType, System.Net.Sockets.ProtocolType.Icmp);
            if (socketType == System.Net.Sockets.SocketType.Raw)
            {
                if (retVal.ToInt64() == -1)
                {
                    return (RemoveDisk(System.Net.Sockets.SocketType.Dgram));
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same fallback as RemoveDisk, for ICMPv6 over IPv6.
        /// </summary>
        public static IntPtr QuoteBuilder(System.Net.Sockets.SocketType socketType = System.Net.Sockets.SocketType.Raw)
        {
            IntPtr retVal = ClearTextFile(AddressFamily.InterNetworkV6, socketType, System.Net.Sockets.ProtocolType.IcmpV6);
            if (socketType == System.Net.Sockets.SocketType.Raw)
            {
                if (retVal.ToInt64() == -1)
                {
                    return (QuoteBuilder(System.Net.Sockets.SocketType.Dgram));
                }
            }

            return retVal;
        }
        const AddressFamily InterNetworkV6 = System.Net.Sockets.AddressFamily.InterNetworkV6;
        const SocketType Raw = System.Net.Sockets.SocketType.Raw;
        /// <summary>
        /// Groups of enum members map to 20 or 48; every unlisted member also gets 48.
        /// </summary>
        public static short ExitSolution(TemplateTree.DiskStack value)
        {
            switch (value)
            {
                case TemplateTree.DiskStack.currentWrapper:
                case TemplateTree.DiskStack.handlerInitialized:
                case TemplateTree.DiskStack.userDataInitialized:
                case TemplateTree.DiskStack.node:
                case TemplateTree.DiskStack.namesInstance:
                case TemplateTree.DiskStack.activeName:
                    return 20;
                case TemplateTree.DiskStack.outputLength:
                case TemplateTree.DiskStack.managerLength:
                case TemplateTree.DiskStack.childValues:
                case TemplateTree.DiskStack.firstOptions:
                case TemplateTree.DiskStack.filterSet:
                case TemplateTree.DiskStack.sessionCache:
                    return 48;
                default:
                    return 48;
            }
        }

        /// <summary>
        /// namesInstance and activeName map to 0; every other member gives 48.
        /// </summary>
        public static short ShowPane(TemplateTree.IconInvoker value)
        {
            switch (value)
            {
                case TemplateTree.IconInvoker.currentWrapper:
                case TemplateTree.IconInvoker.handlerInitialized:
                case TemplateTree.IconInvoker.userDataInitialized:
                case TemplateTree.IconInvoker.node:
                    return 48;
                case TemplateTree.IconInvoker.namesInstance:
                case TemplateTree.IconInvoker.activeName:
                    return 0;
                default:
                    return 48;
            }
        }
    }


    /// <summary>
    /// Sequential layout: family (2), port (2), address (4) and padding (8) add up to 16 bytes.
    /// Array lengths must match the SizeConst values or marshalling fails.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ClientSet : DiskType
    {
        public short alk;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] all;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] handlerInitialized;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public byte[] userDataInitialized;

        public ClientSet(IPAddress address)
        {
            alk = (short)AddressFamily.InterNetwork;
            all = new byte[2];
            // Assumes an IPv4 address. No length check is made here, unlike ClientOptions.
            handlerInitialized = address.GetAddressBytes();
            userDataInitialized = new byte[8];
        }

        public ClientSet(IPEndPoint endPoint) : this(endPoint.Address)
        {
            all = ProjectToken.RebuildMenuItem(endPoint.Port);
        }

        /// <summary>
        /// Computed once from the marshalled layout; it is passed by ref to native calls, so it is
        /// shared by all callers.
        /// </summary>
        public static int currentWrapper = Marshal.SizeOf(typeof(ClientSet));

        public IPAddress ClearTextFile()
        {
            return new IPAddress(handlerInitialized);
        }

        /// <summary>
        /// The port is stored big-endian; swapping the bytes before BitConverter gives the host
        /// value on a little-endian machine.
        /// </summary>
        public ushort CopyPciture()
        {
            byte[] networkPortBytes = new byte[2];
            networkPortBytes[0] = all[1];
            networkPortBytes[1] = all[0];
            return (BitConverter.ToUInt16(networkPortBytes, 0));
        }
    }

    /// <summary>
    /// Sequential layout: family, port, flow info, 16-byte address and scope id, 28 bytes in total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ClientOptions : DiskType
    {
        public short alm;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)] public byte[] aln;
        public uint alo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public byte[] handlerInitialized;
        public uint alp;

        public ClientOptions(IPAddress address)
        {
            alm = (short)AddressFamily.InterNetworkV6;
            aln = new byte[2];
            alo = 0;
            handlerInitialized = address.GetAddressBytes();
            // Rejects non-IPv6 addresses, for example a 4-byte IPv4 address, because the
            // marshalled array requires exactly 16 bytes.
            if (handlerInitialized.Length != 16)
            {
                throw new Exception($"Address length is {handlerInitialized.Length}, should be 16: {address}");
            }

            // The scope id is stored after CheckTextFile's byte swap.
            alp = ProjectToken.CheckTextFile((uint)address.ScopeId);
        }

        public ClientOptions(IPEndPoint endPoint) : this(endPoint.Address)
        {
            aln = ProjectToken.RebuildMenuItem(endPoint.Port);
        }

        public static int currentWrapper = Marshal.SizeOf(typeof(ClientOptions));

        public IPAddress ClearTextFile()
        {
            return new IPAddress(handlerInitialized);
        }

        public ushort CopyPciture()
        {
            byte[] networkPortBytes = new byte[2];
            networkPortBytes[0] = aln[1];
            networkPortBytes[1] = aln[0];
            return (BitConverter.ToUInt16(networkPortBytes, 0));
        }
    }

    /// <summary>
    /// Pairs a count with a handle array; CopyPciture sets the count from the array length so the
    /// two always agree.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct QueueEditor
    {
        public uint currentWrapper;
        public IntPtr[] amk;

        public static QueueEditor ClearTextFile => new QueueEditor()
        {
            amk = new IntPtr[0],
            currentWrapper = 0,
        };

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
        /// Returns the embedded packet of the requested type; the cast throws if Extract yields a
        /// packet of another type.
        /// </summary>
        public static TPacket ClearTextFile<TPacket>(this PacketDotNet.Packet packet) where TPacket : PacketDotNet.Packet
        {
            return (TPacket)packet.Extract(typeof(TPacket));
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
        /// Default probe destination port range is 33434 to 33625; nothing here checks that the
        /// start does not exceed the end.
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
