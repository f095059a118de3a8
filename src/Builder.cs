/*
 * Produces probe results without sending packets itself: each probe becomes an HTTP GET to a
 * configured web API, and the JSON reply supplies a reply address and latency. The result is held
 * back until that latency, or the probe's own timeout, has passed, and only then do
 * OnPacketResponse subscribers see it. SendPackets fills a tick-keyed sorted list and signals an
 * event; a long-running loop started by Start delivers due entries and sleeps until the next one.
 * FileHelper wraps Winsock calls for ICMP sockets and byte-order helpers, and ConfigSerializer is
 * a fixed native address layout those calls take.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
/// <summary>
/// Start must run before SendPackets. The HTTP client is created only in Start, and queued results
/// reach subscribers only while the ProcessTimeouts loop is running.
/// </summary>
public class Builder
    : IPacketGenerator
{
    decimal sent;
    Action threadPrioritySetter;
    EventHandler<PacketInformation> onReceive;
    QueueTable contextException;
    /// <summary>
    /// Keyed by due tick; SortedList rejects duplicate keys, so a probe due on a tick already
    /// taken is queued on the next free tick.
    /// </summary>
    SortedList<long, PacketInformation> timeoutOrder = new SortedList<long, PacketInformation>();
    /// <summary>
    /// SendPackets signals this after queuing a batch, so the wait in ProcessTimeouts ends early
    /// and its sleep is worked out again from the new earliest due tick.
    /// </summary>
    AutoResetEvent available = new AutoResetEvent(false);
    HttpClient client;
    bool isStarted;

    /// <summary>
    /// Start replaces this once it is cancelled, because a cancelled source cannot be reset. The
    /// token field caches its token for the loop.
    /// </summary>
    CancellationTokenSource tokenSource = new CancellationTokenSource();
    CancellationToken token;
    /// <summary>
    /// The API returns this latency when the target gave no reply. It is compared exactly with the
    /// deserialized float.
    /// </summary>
    const float NoPingReplyCode = -32768f;
    public const string wrapperCount = "SimulatorPacketGen";

    /// <summary>
    /// Reads the API host from the JToken held by ConfigManager.SplitSymbol. It is read again for
    /// every probe, so a config change applies from the next request on.
    /// </summary>
    public static string CleanMenuItem()
    {
        return ((JToken)ConfigManager.SplitSymbol).Value<string>(MemoryTree.SplitSymbol(44594));
    }

    public decimal PacketsSent
    {
        get { return this.sent; }
        set { this.sent = value; }
    }

    public Action ThreadPrioritySetter
    {
        get { return this.threadPrioritySetter; }
        set { this.threadPrioritySetter = value; }
    }

    /// <summary>
    /// Always false, however many probes are queued.
    /// </summary>
    public bool IsOverScheduled { get { return false; } }

    /// <summary>
    /// JsonConvert fills this from the API reply, so the field names must match the JSON property
    /// names. latency starts as NaN, so a reply without it does not equal the no-reply code and
    /// takes the reply branch. There a missing ip makes IPAddress.Parse throw into the general
    /// catch.
    /// </summary>
    class JsonReply
    {
        public string ip;
        public float latency = float.NaN;
    }

    /// <summary>
    /// Each subscription swaps the delegate in a CompareExchange loop. If another thread changed
    /// onReceive between the read and the exchange, the returned value differs and the combine is
    /// retried against it, so concurrent adds and removes don't drop a handler.
    /// </summary>
    public event EventHandler<PacketInformation> OnPacketResponse
    {
        add
        {
            var oldHandler = this.onReceive;
            while (true)
            {
                var newHandler = (EventHandler<PacketInformation>)Delegate.Combine(oldHandler, value);
                var result = Interlocked.CompareExchange(ref this.onReceive, newHandler, oldHandler);
                if (result == oldHandler) break;
                oldHandler = result;
            }
        }

        remove
        {
            var oldHandler = this.onReceive;
            while (true)
            {
                var newHandler = (EventHandler<PacketInformation>)Delegate.Remove(oldHandler, value);
                var result = Interlocked.CompareExchange(ref this.onReceive, newHandler, oldHandler);
                if (result == oldHandler) break;
                oldHandler = result;
            }
        }
    }

    /// <summary>
    /// Uses the same compare-and-retry pattern as OnPacketResponse, for handlers that are told of
    /// failures with the exception and a collector ID.
    /// </summary>
    public event QueueTable ContextException
    {
        add
        {
            var oldHandler = this.contextException;
            while (true)
            {
                var newHandler = (QueueTable)Delegate.Combine(oldHandler, value);
                var result = Interlocked.CompareExchange(ref this.contextException, newHandler, oldHandler);
                if (result == oldHandler) break;
                oldHandler = result;
            }
        }

        remove
        {
            var oldHandler = this.contextException;
            while (true)
            {
                var newHandler = (QueueTable)Delegate.Remove(oldHandler, value);
                var result = Interlocked.CompareExchange(ref this.contextException, newHandler, oldHandler);
                if (result == oldHandler) break;
                oldHandler = result;
            }
        }
    }

    /// <summary>
    /// Sets the process-wide HTTP connection limit, creates the client and starts the timeout loop
    /// on a dedicated long-running task. EnsureStarted calls it only when isStarted is false.
    /// </summary>
    public void Start()
    {
        ServicePointManager.DefaultConnectionLimit = 100;
        this.client = new HttpClient();
        this.isStarted = true;
        // A source cancelled by Stop cannot be reused, so a fresh one is made. token must be set
        // before the task starts, because the loop reads it.
        if (this.tokenSource.IsCancellationRequested)
            this.tokenSource = new CancellationTokenSource();
        this.token = this.tokenSource.Token;
        Task.Factory.StartNew(ProcessTimeouts, TaskCreationOptions.LongRunning);
    }
    public void EnsureStarted()
    {
        if (!this.isStarted)
            Start();
    }
    /// <summary>
    /// A later Start replaces the cancelled token source, so its timeout loop runs again.
    /// </summary>
    public void Stop()
    {
        if (!this.isStarted)
            return;
        this.client.Dispose();
        this.isStarted = false;
        this.tokenSource.Cancel();
    }

    /// <summary>
    /// Runs until the token is cancelled. Each pass delivers every entry due at or before now, then
    /// waits until the earliest remaining due tick, or 2 seconds when the list is empty.
    /// Cancellation is only noticed once the wait ends, and handlers run while the list is locked.
    /// </summary>
    void ProcessTimeouts()
    {
        while (!this.token.IsCancellationRequested)
        {
            TimeSpan waitTime;
            long now = PartitionDictionary.SplitSymbol();
            lock (this.timeoutOrder)
            {
                // Walks from the end so that RemoveAt(i) only shifts entries already visited.
                // Example: keys {100, 200, 300} with now = 250 skip 300, then deliver and remove
                // 200 and then 100.
                for (var i = this.timeoutOrder.Keys.Count - 1; i >= 0; i--)
                {
                    if (this.timeoutOrder.Keys[i] > now) continue;
                    var timeout = this.timeoutOrder.Values[i];
                    if (this.onReceive != null)
                        this.onReceive(this, timeout);
                    this.timeoutOrder.RemoveAt(i);
                }

                // Every remaining key is later than now, so Keys[0], the smallest, gives a
                // positive wait. Key 1,120,000 with now 1,000,000 waits 120,000 ticks, which is 12
                // ms.
                if (this.timeoutOrder.Count > 0)
                {
                    waitTime = TimeSpan.FromTicks(this.timeoutOrder.Keys[0] - now);
                }
                else
                {
                    waitTime = TimeSpan.FromSeconds(2);
                }
            }
            // Returns early when SendPackets signals. The result is ignored because the loop reads
            // the list again either way.
            bool ignore = this.available.WaitOne(waitTime);
        }
    }

    /// <summary>
    /// As async void, it cannot be awaited and its exceptions cannot reach the caller, so failures
    /// are reported through ContextException instead. Probes are handled one at a time, and each
    /// awaits its HTTP reply before the next request is built.
    /// </summary>
    public async void SendPackets(params PacketInformation[] packetRequests)
    {
        try
        {
            foreach (var packetRequest in packetRequests)
            {
                PacketInformation request = packetRequest;
                try
                {
                    var apiIP = CleanMenuItem();
                    var builder = new UriBuilder(
                                                 string.Format(MemoryTree.SplitSymbol(59187), apiIP)
                                                );
                    var otherQuery = string.Format(MemoryTree.SplitSymbol(156144), request.TargetAddress, request.Hop);
                    // UriBuilder.Query includes a leading '?', which Substring(1) drops before
                    // reassigning. A length of 1 means only '?', so the probe's target and hop
                    // query then replaces it; otherwise the query is appended after a separator.
                    if (builder.Query != null && builder.Query.Length > 1)
                        builder.Query = builder.Query.Substring(1) + MemoryTree.SplitSymbol(1583) + otherQuery;
                    else
                        builder.Query = otherQuery;

                    // Throws if the client is null (not started) or disposed (stopped). Both
                    // exceptions land in the general catch below.
                    var result = await this.client.GetStringAsync(builder.Uri);
                    var json = JsonConvert.DeserializeObject<JsonReply>(result);
                    
                    var reportedLatency = json.latency;

                    if (reportedLatency == NoPingReplyCode)
                    {
                        request.SetDidTimeout();
                    }
                    else
                    {
                        var address = IPAddress.Parse(json.ip);
                        request.SetReplyAddress(address);
                        request.SetLatency(reportedLatency);
                    }
                }
                catch (WebException)
                {
                    request.SetDidTimeout();
                }
                catch (OperationCanceledException)
                {

                }
                catch (Exception ex)
                {
                    // Reported to subscribers, if any; the probe is then queued as a timeout.
                    this.contextException?.Invoke(ex, request.CollectorID);
                }
                // Every path that left no reply address ends as a timeout, including the
                // cancellation and general catches. So each probe that reaches this point is
                // queued and later delivered.
                if (request.ReplyAddress == null)
                    request.SetDidTimeout();

                // Timed-out probes are delivered after their own Timeout and answered ones after
                // the reported latency, so results arrive with the round-trip spacing. For
                // example, latency 12 adds 120,000 ticks to now.
                var timeoutPeriod = request.IsTimeout
                                              ? request.Timeout
                                              : TimeSpan.FromMilliseconds(request.Latency);

                // Uses the same clock as ProcessTimeouts, so the due key and now are compared in
                // TimeSpan ticks.
                var timeout = PartitionDictionary.SplitSymbol() + timeoutPeriod.Ticks;
                lock (this.timeoutOrder)
                {
                    while (this.timeoutOrder.ContainsKey(timeout))
                        timeout++;
                    this.timeoutOrder.Add(timeout, request);
                }
            }

            // Set once per call, after the whole batch is queued, so a single wake-up covers every
            // probe in it.
            this.available.Set();
        }
        catch (Exception ex)
        {
            // Errors outside a single probe's handling go to the first request's collector, or to
            // a fixed ID when the array is empty.
            var firstRequest = packetRequests.FirstOrDefault();
            this.contextException?.Invoke(ex, firstRequest == null ? MenuItemResolver.wrapperCount : firstRequest.CollectorID);
        }
    }
}

/// <summary>
/// P/Invoke entry points into the Windows socket library, named by their EntryPoint. Overloads
/// differ only in the managed type marshalled for an argument, and SetLastError lets
/// Marshal.GetLastWin32Error read the native error code afterward.
/// </summary>
public static class FileHelper
{
    const string WinSockLibrary = "ws2_32";
    const string CloseSocketEntryPoint = "closesocket";
    const AddressFamily DefaultAddressFamily = AddressFamily.InterNetworkV6;
    const SocketType DefaultSocketType = SocketType.Raw;

    [DllImport(WinSockLibrary, EntryPoint = "socket", SetLastError = true)]
    public static extern IntPtr SplitSymbol(AddressFamily family, SocketType type, ProtocolType protocol);
    [DllImport(WinSockLibrary, EntryPoint = "socket", SetLastError = true)]
    public static extern IntPtr SplitSymbol(int family, int type, int protocol);
    [DllImport(WinSockLibrary, EntryPoint = "setsockopt", SetLastError = true)]
    public static extern int LoadConnection(IntPtr socket, SocketOptionLevel level, SocketOptionName optionName, ref int optionValue, int optionLength);
    [DllImport(WinSockLibrary, EntryPoint = "setsockopt", SetLastError = true)]
    public static extern int LoadConnection(IntPtr socket, SocketOptionLevel level, int optionName, ref int optionValue, int optionLength);
    [DllImport(WinSockLibrary, EntryPoint = "setsockopt", SetLastError = true)]
    public static extern int LoadConnection(IntPtr socket, int level, int optionName, ref int optionValue, int optionLength);
    [DllImport(WinSockLibrary, EntryPoint = CloseSocketEntryPoint, SetLastError = true)]
    public static extern int RegisterIcon(IntPtr socket);
    [DllImport(WinSockLibrary, EntryPoint = "send", SetLastError = true)]
    public static extern int SelectVector(IntPtr socket, byte[] buffer, int length, int flags);
    [DllImport(WinSockLibrary, EntryPoint = "sendto", SetLastError = true)]
    public static extern int DeleteAddin(IntPtr socket, byte[] buffer, int length, int flags, ref ConfigSerializer target, int targetLength);
    [DllImport(WinSockLibrary, EntryPoint = "sendto", SetLastError = true)]
    public static extern int DeleteAddin(IntPtr socket, byte[] buffer, int length, int flags, ref ConditionDesigner target, int targetLength);
    [DllImport(WinSockLibrary, EntryPoint = "recvfrom", SetLastError = true)]
    public static extern int SelectPackage(IntPtr socket, byte[] buffer, int length, int flags, ref ConditionDesigner source, ref int sourceLength);
    [DllImport(WinSockLibrary, EntryPoint = "recvfrom", SetLastError = true)]
    public static extern int SelectPackage(IntPtr socket, byte[] buffer, int length, int flags, ref ConfigSerializer source, ref int sourceLength);
    [DllImport(WinSockLibrary, EntryPoint = "recvmsg", SetLastError = true)]
    public static extern int CleanIcon(IntPtr socket, ref AddinAttribute message, int flags);
    [DllImport(WinSockLibrary, EntryPoint = "bind", SetLastError = true)]
    public static extern int ClearStream(IntPtr socket, ref ConfigSerializer address, ref int addressLength);
    [DllImport(WinSockLibrary, EntryPoint = "bind", SetLastError = true)]
    public static extern int ClearStream(IntPtr socket, ref ConfigSerializer address, int addressLength);
    [DllImport(WinSockLibrary, EntryPoint = "bind", SetLastError = true)]
    public static extern int ClearStream(IntPtr socket, ref ConditionDesigner address, ref int addressLength);
    [DllImport(WinSockLibrary, EntryPoint = "bind", SetLastError = true)]
    public static extern int ClearStream(IntPtr socket, ref ConditionDesigner address, int addressLength);
    [DllImport(WinSockLibrary, EntryPoint = "getsockname", SetLastError = true)]
    public static extern int AddPciture(IntPtr socket, ref ConfigSerializer address, ref int addressLength);
    [DllImport(WinSockLibrary, EntryPoint = "getsockname", SetLastError = true)]
    public static extern int AddPciture(IntPtr socket, ref ConditionDesigner address, ref int addressLength);
    [DllImport(WinSockLibrary, EntryPoint = "connect", SetLastError = true)]
    public static extern int ListPane(IntPtr socket, ref ConfigSerializer address, int addressLength);
    [DllImport(WinSockLibrary, EntryPoint = "connect", SetLastError = true)]
    public static extern int ListPane(IntPtr socket, ref ConditionDesigner address, int addressLength);
    /// <summary>
    /// strerror is imported from libc rather than ws2_32, so it resolves only where a library named
    /// libc can be loaded.
    /// </summary>
    [DllImport("libc", EntryPoint = "strerror", SetLastError = true)]
    public static extern IntPtr UnregisterDisk(int errorNumber);
    /// <summary>
    /// Reinterprets the bits as int for the byte-order swap. On a little-endian host, 0x01020304
    /// becomes 0x04030201.
    /// </summary>
    public static uint UnregisterBitmap(uint value)
    {
        return (uint)IPAddress.HostToNetworkOrder((int)value);
    }
    /// <summary>
    /// Swaps the two bytes from BitConverter, which gives network order on a little-endian host.
    /// Port 80 (0x0050) yields {0x50, 0x00} from GetBytes, stored as {0x00, 0x50}.
    /// </summary>
    public static byte[] SearchComponent(int port)
    {
        var unmanaged = BitConverter.GetBytes((ushort)port);
        byte[] byteArray = PaneSet.SplitSymbol(2);
        byteArray[0] = unmanaged[1];
        byteArray[1] = unmanaged[0];
        return byteArray;
    }
    /// <summary>
    /// A negative result throws with the calling member's name (filled in by CallerMemberName), the
    /// native error number and its strerror text. A fixed text is used when strerror returns a null
    /// pointer.
    /// </summary>
    static void ThrowOnSocketError(int result, [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
    {
        if (result < 0)
        {
            int error = Marshal.GetLastWin32Error();
            IntPtr ptrError = UnregisterDisk(error);
            string strError = IntPtr.Zero.Equals(ptrError) ? MemoryTree.SplitSymbol(45432) : Marshal.PtrToStringAuto(ptrError);
            throw new Exception(string.Format(MemoryTree.SplitSymbol(45465), caller, error, strError));
        }
    }
    /// <summary>
    /// Receives one datagram with recvfrom into buffer and picks the address structure by family:
    /// InterNetwork uses ConfigSerializer and any other family uses ConditionDesigner. The sender's
    /// address and host-order port come back through the out parameters, and recvfrom's return
    /// value is passed on as is.
    /// </summary>
    public static int GenerateStore(IntPtr socket, AddressFamily family, byte[] buffer, out IPAddress address, out ushort port)
    {
        int ret;
        if (family == AddressFamily.InterNetwork)
        {
            var ipAddress = new ConfigSerializer();
            // The struct's static size field is passed by ref as the address length, so recvfrom
            // can write the actual length back into it.
            ret = SelectPackage(socket, buffer, (int)SolutionQueue.SplitSymbol(buffer), 0, ref ipAddress, ref ConfigSerializer.wrapperCount);
            port = ipAddress.LoadConnection();
            address = new IPAddress(ipAddress.addressAvailable);
        }
        else
        {
            var ipAddress = new ConditionDesigner();
            ret = SelectPackage(socket, buffer, (int)SolutionQueue.SplitSymbol(buffer), 0, ref ipAddress, ref ConditionDesigner.wrapperCount);
            port = ipAddress.LoadConnection();
            address = new IPAddress(ipAddress.addressAvailable);
        }

        return ret;
    }


    /// <summary>
    /// Opens an IPv4 ICMP socket, trying Raw first and retrying once as Dgram if that returns -1.
    /// If the Dgram attempt also fails, its -1 is returned to the caller.
    /// </summary>
    public static IntPtr CleanMenuItem(SocketType socketType = SocketType.Raw)
    {
        var socket = SplitSymbol(AddressFamily.InterNetwork, socketType, ProtocolType.Icmp);
        if (socketType == SocketType.Raw && socket.ToInt64() == -1L)
        {
            return CleanMenuItem(SocketType.Dgram);
        }
        return socket;
    }

    /// <summary>
    /// Uses the same Raw-then-Dgram fallback as CleanMenuItem, but opens an ICMPv6 socket over
    /// IPv6.
    /// </summary>
    public static IntPtr ShowResource(SocketType socketType = SocketType.Raw)
    {
        var socket = SplitSymbol(AddressFamily.InterNetworkV6, socketType, ProtocolType.IcmpV6);
        if (socketType == SocketType.Raw && socket.ToInt64() == -1L)
        {
            return ShowResource(SocketType.Dgram);
        }
        return socket;
    }

    /// <summary>
    /// Maps the first six listed tokens to 20 and the other six to 48. Any token not listed also
    /// gets 48.
    /// </summary>
    public static short IncreaseToolbar(ToolbarSet.FileToken token)
	{
		switch (token)
		{
			case ToolbarSet.FileToken.wrapperCount:
			case ToolbarSet.FileToken.addressAvailable:
			case ToolbarSet.FileToken.lockDisposed:
			case ToolbarSet.FileToken.containerList:
			case ToolbarSet.FileToken.activeVersion:
			case ToolbarSet.FileToken.previousId:
				return 20;
			case ToolbarSet.FileToken.reasonCount:
			case ToolbarSet.FileToken.colorLength:
			case ToolbarSet.FileToken.childData:
			case ToolbarSet.FileToken.cancelDisposed:
			case ToolbarSet.FileToken.fontCache:
			case ToolbarSet.FileToken.variable:
				return 48;
			default:
				return 48;
		}
	}

	/// <summary>
	/// Returns 0 for activeVersion and previousId and 48 for every other StoreInfo, listed or not.
	/// </summary>
	public static short ShowSymbol(ToolbarSet.StoreInfo info)
	{
		switch (info)
		{
			case ToolbarSet.StoreInfo.wrapperCount:
			case ToolbarSet.StoreInfo.addressAvailable:
			case ToolbarSet.StoreInfo.lockDisposed:
			case ToolbarSet.StoreInfo.containerList:
				return 48;
			case ToolbarSet.StoreInfo.activeVersion:
			case ToolbarSet.StoreInfo.previousId:
				return 0;
			default:
				return 48;
		}
	}
}

/// <summary>
/// Passed by ref to the Winsock address calls, so the field order and SizeConst sizes define its
/// native layout: a short, 2 port bytes in network order, 4 address bytes and 8 trailing bytes.
/// Reordering or resizing any field changes what the native side reads.
/// </summary>
public struct ConfigSerializer
    : ViewEditor
{
    public short alk;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public byte[] all;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] addressAvailable;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public byte[] lockDisposed;

    /// <summary>
    /// Expects an IPv4 address, whose GetAddressBytes returns four bytes to match SizeConst 4. alk
    /// is set to 2, and the port bytes come from PaneSet until the endpoint constructor overwrites
    /// them.
    /// </summary>
    public ConfigSerializer(IPAddress address) : this()
    {
        this.alk = 2;
        this.all = PaneSet.SplitSymbol(2);
        this.addressAvailable = address.GetAddressBytes();
        this.lockDisposed = PaneSet.SplitSymbol(8);
    }

    /// <summary>
    /// Stores the port through SearchComponent, so it is kept in network byte order.
    /// </summary>
    public ConfigSerializer(IPEndPoint endPoint) : this(endPoint.Address)
    {
        this.all = FileHelper.SearchComponent(endPoint.Port);

    }

    /// <summary>
    /// Marshalled size, used as the address length argument. It is static and recvfrom may rewrite
    /// it by ref, so every instance shares one value.
    /// </summary>
    public static int wrapperCount = Marshal.SizeOf(typeof(ConfigSerializer));

    public IPAddress SplitSymbol()
    {
        return new IPAddress(this.addressAvailable);
    }

    /// <summary>
    /// Reverses SearchComponent on a little-endian host. The stored bytes {0x00, 0x50} are swapped
    /// to {0x50, 0x00}, which ToUInt16 reads as 80.
    /// </summary>
    public ushort LoadConnection()
    {
        var byteArray = PaneSet.SplitSymbol(2);
        byteArray[0] = this.all[1];
        byteArray[1] = this.all[0];

        return BitConverter.ToUInt16(byteArray, 0);
    }
}
}
