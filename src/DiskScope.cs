using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/aa366045%28v=vs.85%29.aspx?f=255&MSPPError=-2147217396
    /// </summary>
    public class DiskScope : IPacketGenerator
    {
        public const string GeneratorName = "WindowsIcmpDll";

        private decimal packetsSent;

        private Action threadPrioritySetter;

        private AspectAttribute onContextException;

        private EventHandler<PacketInformation> onPacketResponse;
        
        private CancellationToken cancellationToken;

        private uint dwXid;

        private int processBusy;

        private bool hasBeenStarted;
       
        private AutoResetEvent sendWaitHandle;

        private IntPtr icmpHandle;

        private IntPtr icmpV6Handle;

        private int replyBufferSize;
        
        private int replyBufferSizeV6;
        
        private bool triggerAgain;
        
        private readonly ConcurrentQueue<PacketInformation> packets = new ConcurrentQueue<PacketInformation>();
        
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        private readonly Dictionary<uint, AddInformation> packetInformation = new Dictionary<uint, AddInformation>();

        private readonly SerialDispatcher _dispatcher = new SerialDispatcher();

        private readonly List<Action> actionsSinceLastPropagation = new List<Action>();

        private IpAddressV4 sourceAddress;

        private SocketAddressV6 sourceAddressV6;

        private AddinAttribute apcRoutine;

        /// <summary>
        /// Reply buffer slack for the ICMP error header that can precede the echo data; Send adds
        /// the same 8 inline.
        /// </summary>
        private const int ReplyErrorSpace = 8;

        /// <summary>
        /// Reply buffer slack for status data; Send adds the same 12 inline rather than using this
        /// constant.
        /// </summary>
        private const int ReplyStatusSpace = 12;

        /// <summary>
        /// Win32 code that IcmpSendEcho2Ex and Icmp6SendEcho2 report when the request was queued
        /// and the reply will arrive later through the APC routine.
        /// </summary>
        private const int ERROR_IO_PENDING = 997;

        [DllImport("kernel32.dll")]
        public static extern uint GetLastError();

        /// <summary>
        /// Alertable wait: with alertable set to true, queued ICMP reply APCs run on this thread
        /// during the wait and the call returns WAIT_IO_COMPLETION.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern SymbolLayout WaitForSingleObjectEx(SafeWaitHandle handle, uint milliseconds, bool alertable);
        
        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/aa366044%28v=vs.85%29.aspx
        /// </summary>
        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern IntPtr IcmpCreateFile();
        
        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/aa366050%28v=vs.85%29.aspx
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/cc264897
        /// </summary>
        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern IntPtr Icmp6CreateFile();

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/aa366043(v=vs.85).aspx
        /// </summary>
        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern bool IcmpCloseHandle(IntPtr icmpHandle);

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/aa366048(v=vs.85).aspx
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/bb309077(v=vs.85).aspx
        /// </summary>
        [DllImport("iphlpapi.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern int IcmpSendEcho2Ex(
            IntPtr icmpHandle, IntPtr evEvent, AddinAttribute apcRoutine, uint apcContext,
            IpAddressV4 sourceAddress, IpAddressV4 ipDest,
            IntPtr requestData, short requestSize, ref IpOptionInformation requestOptions,
            IntPtr replyBuffer, int replySize, int timeout);

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/bb309080(v=vs.85).aspx
        /// </summary>
        [DllImport("iphlpapi.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        private static extern int Icmp6SendEcho2(
            IntPtr icmpHandle, IntPtr evEvent, AddinAttribute apcRoutine, uint apcContext,
            ref SocketAddressV6 sourceAddress, ref SocketAddressV6 ipDest,
            IntPtr requestData, short requestSize, ref IpOptionInformation requestOptions,
            IntPtr replyBuffer, int replySize, int timeout);

        /// <summary>
        /// Signature of the APC completion callback; apcContext carries the request id that Send
        /// passed in, which keys packetInformation.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void AddinAttribute(uint apcContext, IntPtr ioStatusBlock, uint reserved);

        public enum SymbolLayout : uint
        {
            WAIT_ABANDONED = 0x00000080,
            WAIT_OBJECT_0 = 0x00000000,
            WAIT_IO_COMPLETION = 0x000000C0,
            WAIT_TIMEOUT = 0x00000102,
            WAIT_FAILED = 0xFFFFFFFF
        }
        
        [StructLayout(LayoutKind.Sequential)]
        private struct IpOptionInformation
        {
            public byte Ttl;
            public byte Tos;
            public byte Flags;
            public byte OptionsSIze;
            public IntPtr OptionsData;
        }

        private enum IP_STATUS
        {
            IP_SUCCESS = 0,
            IP_BUFF_TOO_SMALL = 11001,
            IP_DEST_NET_UNREACHABLE = 11002,
            IP_DEST_HOST_UNREACHABLE = 11003,
            IP_DEST_PROT_UNREACHABLE = 11004,
            IP_DEST_PORT_UNREACHABLE = 11005,
            IP_NO_RESOURCES = 11006,
            IP_BAD_OPTION = 11007,
            IP_HW_ERROR = 11008,
            IP_PACKET_TOO_BIG = 11009,
            IP_REQ_TIMED_OUT = 11010,
            IP_BAD_REQ = 11011,
            IP_BAD_ROUTE = 11012,
            IP_TTL_EXPIRED_TRANSIT = 11013,
            IP_TTL_EXPIRED_REASSEM = 11014,
            IP_PARAM_PROBLEM = 11015,
            IP_SOURCE_QUENCH = 11016,
            IP_OPTION_TOO_BIG = 11017,
            IP_BAD_DESTINATION = 11018,
            IP_DEST_UNREACHABLE = 11040,
            IP_TIME_EXCEEDED = 11041,
            IP_BAD_HEADER = 11042,
            IP_UNRECOGNIZED_NEXT_HEADER = 11043,
            IP_ICMP_ERROR = 11044,
            IP_DEST_SCOPE_MISMATCH = 11045,
            IP_GENERAL_FAILURE = 11050,
        }

        private interface IEchoReply
        {
            byte[] Address { get; }
            
            int RoundTripTime { get; }

            IP_STATUS Status { get; }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct EchoReplyV6 : IEchoReply
        {
            /// <summary>
            /// Size 6 and the field order must match the native reply header byte for byte, or
            /// every field read after this one is shifted.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            private byte[] foreignAddress;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private byte[] localAddress;

            private uint scopeID;

            private IP_STATUS status;

            private int rtt;

            /// <summary>
            /// The reply address is read from this 16 byte field, not from the 6 byte one before
            /// it.
            /// </summary>
            public byte[] Address => localAddress;
            public int RoundTripTime => rtt;
            public IP_STATUS Status => status;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct EchoReply : IEchoReply
        {
            private IpAddressV4 destinationIP;

            private IP_STATUS status;

            private int rtt;

            private short dataSize;

            private short reserved;

            private IntPtr buffer;

            private IpOptionInformation optionsInfo;

            /// <summary>
            /// Fixed 250 character tail that enlarges Marshal.SizeOf(EchoReply) and therefore the
            /// reply buffer allocated for every IPv4 send.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
            private string dbg;

            public byte[] Address => destinationIP.Bytes;
            public int RoundTripTime => rtt;
            public IP_STATUS Status => status;
        }

        /// <summary>
        /// IPv6 socket address passed by ref to Icmp6SendEcho2; its field order and sizes must stay
        /// as declared.
        /// </summary>
        private struct SocketAddressV6
        {
            public short Family;

            public ushort Port;

            public uint Flow;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] Address;

            public uint ScopeId;

            public SocketAddressV6(IPAddress addr)
            {
                Family = (short) AddressFamily.InterNetworkV6;
                Port = 0;  // seems to always be zero per traceroute.exe
                Flow = 0;  // per RFC 2460, set to 0 unless used
                Address = addr.GetAddressBytes();
                // Convert.ToUInt32 throws OverflowException for a negative ScopeId, and Send turns
                // that into a ContextException.
                ScopeId = Convert.ToUInt32(addr.ScopeId);
            }
        }
        
        [StructLayout(LayoutKind.Sequential)]
        private struct IpAddressV4
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] Bytes;

            public IpAddressV4(IPAddress address)
            {
                Bytes = address.GetAddressBytes();                
            }
        }

        /// <summary>
        /// Runs queued actions in order on one long running task. flQueueFront acts as a lock: it
        /// equals queueBack when free and queueFront while a writer or the worker holds it.
        /// </summary>
        private class SerialDispatcher : IDisposable
        {
            private Action<Exception> exceptionHandler;

            private Queue<Action> flQueueFront;

            private Queue<Action> queueFront;

            private Queue<Action> queueBack;

            private ManualResetEventSlim newDataWait = new ManualResetEventSlim();

            private CancellationTokenSource cancelToken = new CancellationTokenSource();

            private bool disposed;

            public SerialDispatcher()
            {
                queueBack = new Queue<Action>();
                queueFront = new Queue<Action>();

                // Start in the free state, in which the shared queue is not claimed.
                this.flQueueFront = queueBack;
                Task.Factory.StartNew(this.QueueWork, TaskCreationOptions.LongRunning);
            }

            public event Action<Exception> ExceptionHandler
            {
                add
                {
                    Action<Exception> initialValue = this.exceptionHandler;
                    Action<Exception> comparand;

                    do
                    {
                        comparand = initialValue;
                        Action<Exception> combinedValue = (Action<Exception>)Delegate.Combine(comparand, value);
                        initialValue = Interlocked.CompareExchange<Action<Exception>>(ref this.exceptionHandler, combinedValue, comparand);
                    }
                    while (initialValue != comparand);
                }
                remove
                {
                    Action<Exception> initialValue = this.exceptionHandler;
                    Action<Exception> comparand;
                    do
                    {
                        comparand = initialValue;
                        Action<Exception> combinedValue = (Action<Exception>)Delegate.Remove(comparand, value);
                        initialValue = Interlocked.CompareExchange<Action<Exception>>(ref this.exceptionHandler, combinedValue, comparand);
                    }
                    while (initialValue != comparand);
                }
            }

            private void QueueWork()
            {
                while (!cancelToken.IsCancellationRequested)
                {
                    // Wait and Reset are separate calls, so a Set that lands between them may be
                    // lost. That work then runs on the next Set.
                    this.newDataWait.Wait();
                    this.newDataWait.Reset();

                    // Claim the queue. If it is already claimed, the action batch is skipped on
                    // this pass and waits for the next signal.
                    Queue<Action> previousBackQueue = Interlocked.CompareExchange(ref this.flQueueFront, queueFront, queueBack);
                    if (previousBackQueue != queueFront)
                    {
                        try
                        {
                            while (previousBackQueue.Count > 0)
                            {
                                Action work = previousBackQueue.Dequeue();
                                try
                                {
                                    work();
                                }
                                catch (Exception ex)
                                {
                                    this.exceptionHandler?.Invoke(ex);
                                }
                            }
                        }
                        finally
                        {
                            // Release the claim. If it was already free, another party released
                            // it, so report the broken handoff through the exception handler.
                            previousBackQueue = Interlocked.CompareExchange(ref this.flQueueFront, queueBack, queueFront);

                            if (previousBackQueue == queueBack)
                            {
                                this.exceptionHandler?.Invoke(new Exception("Invalid state transition. One writer evicted another writer"));
                            }
                        }
                    }
                }
            }

            public void Dispose()
            {
                if (!disposed)
                {
                    disposed = true;
                    cancelToken.Cancel();
                    // QueueWork checks for cancellation only after Wait returns, so the thread
                    // must be woken here to exit.
                    newDataWait.Set(); // release the thread - it should see its been cancelled
                    GC.SuppressFinalize(this);
                }
            }

            /// <summary>
            /// Spins until the queue is free, appends the actions, releases the queue, then wakes
            /// the worker. The actions run later on the worker thread, not inside this call.
            /// </summary>
            public void ExecuteOnThread(IEnumerable<Action> actions)
            {
                Queue<Action> front;

                do
                {
                    // Busy-spin with no yield while the worker or another writer holds the queue.
                    front = Interlocked.CompareExchange(ref this.flQueueFront, queueFront, queueBack);
                }
                while (front == queueFront);

                try
                {
                    foreach (Action eh in actions)
                    {
                        front.Enqueue(eh);
                    }
                }
                finally
                {
                    front = Interlocked.CompareExchange(ref this.flQueueFront, queueBack, queueFront);

                    if (front == queueBack)
                    {
                        this.exceptionHandler?.Invoke(new Exception("Invalid state transition. One writer evicted another writer"));
                    }
                }

                newDataWait.Set();
            }

            ~SerialDispatcher()
            {
                Dispose();
            }
        }

        /// <summary>
        /// Keeps the unmanaged reply buffer and the pinned request data alive until OnEchoReply
        /// frees both. Every entry must be freed exactly once.
        /// </summary>
        private class AddInformation
        {
            public PacketInformation PI;

            public IntPtr replyBuffer;

            public GCHandle gch;
        }
        
        /// <summary>
        /// Captures one reply so the listener call can run later on the dispatcher thread.
        /// </summary>
        private sealed class ResponseNotifier
        {
            public AddInformation Info;

            public DiskScope Owner;

            internal void Raise()
            {
                this.Owner.onPacketResponse?.Invoke(this.Owner, Info.PI);
            }
        }

        public DiskScope()
        {
            
        }

        public decimal PacketsSent
        {
            get
            {
                return packetsSent;
            }

            set
            {
                this.packetsSent = value;
            }
        }

        public event AspectAttribute ContextException
        {
            add
            {
                AspectAttribute comparand;
                AspectAttribute combinedValue;
                AspectAttribute reducedValue = this.onContextException;
                do
                {
                    comparand = reducedValue;
                    combinedValue = (AspectAttribute)Delegate.Combine(comparand, value);
                    reducedValue = Interlocked.CompareExchange<AspectAttribute>(ref this.onContextException, combinedValue, comparand);
                }
                while (reducedValue != comparand);
            }
            remove
            {
                AspectAttribute comparand;
                AspectAttribute combinedValue;
                AspectAttribute reducedValue = this.onContextException;
                do
                {
                    comparand = reducedValue;
                    combinedValue = (AspectAttribute)Delegate.Remove(comparand, value);
                    reducedValue = Interlocked.CompareExchange<AspectAttribute>(ref this.onContextException, combinedValue, comparand);
                }
                while (reducedValue != comparand);
            }
        }

        public event EventHandler<PacketInformation> OnPacketResponse
        {
            add
            {
                EventHandler<PacketInformation> comparand;
                EventHandler<PacketInformation> combinedValue;
                EventHandler<PacketInformation> reducedValue = this.onPacketResponse;
                do
                {
                    comparand = reducedValue;
                    combinedValue = (EventHandler<PacketInformation>)Delegate.Combine(comparand, value);
                    reducedValue = Interlocked.CompareExchange<EventHandler<PacketInformation>>(ref this.onPacketResponse, combinedValue, comparand);
                }
                while (reducedValue != comparand);
            }
            remove
            {
                EventHandler<PacketInformation> comparand;
                EventHandler<PacketInformation> combinedValue;
                EventHandler<PacketInformation> reducedValue = this.onPacketResponse;
                do
                {
                    comparand = reducedValue;
                    combinedValue = (EventHandler<PacketInformation>)Delegate.Remove(comparand, value);
                    reducedValue = Interlocked.CompareExchange<EventHandler<PacketInformation>>(ref this.onPacketResponse, combinedValue, comparand);
                }
                while (reducedValue != comparand);
            }
        }
        
        public bool IsOverScheduled
        {
            get
            {
                // Thresholds differ from WriteInternal, which stops sending only at 8000
                // outstanding requests.
                return this.packets.Count > 10 || packetInformation.Count > 500;
            }
        }

        public Action ThreadPrioritySetter
        {
            get
            {
                return this.threadPrioritySetter;
            }

            set
            {
                this.threadPrioritySetter = value;
            }
        }

        /// <summary>
        /// Each call creates new ICMP handles, starts a new worker task and subscribes to the
        /// dispatcher again, so Start is expected to run only once.
        /// </summary>
        public void Start()
        {
            this.hasBeenStarted = true;

            this.sourceAddress = new IpAddressV4(IPAddress.Any);
            this.sourceAddressV6 = new SocketAddressV6(IPAddress.IPv6Any);

            // Reply buffers start at the marshalled header size. Send then adds room for the
            // echoed data and error slack.
            this.replyBufferSize = Marshal.SizeOf(typeof(EchoReply));
            this.replyBufferSizeV6 = Marshal.SizeOf(typeof(EchoReplyV6));

            this.icmpHandle = IcmpCreateFile();
            this.icmpV6Handle = Icmp6CreateFile();
            
            this.sendWaitHandle = new AutoResetEvent(false);
            // The delegate is stored in a field so the GC keeps it alive while native code still
            // holds the callback pointer.
            this.apcRoutine = new AddinAttribute(this.OnEchoReply);
            
            this._dispatcher.ExceptionHandler += new Action<Exception>(this.TriggerOnContextException);
            
            this.cancellationToken = cancellationTokenSource.Token;
            // The worker task calls threadPrioritySetter without a null check, so
            // ThreadPrioritySetter must be set before Start.
            Task longRunningTask = Task.Factory.StartNew(RunWorkerTask, TaskCreationOptions.LongRunning);
        }
        
        public void Stop()
        {
            if (!this.hasBeenStarted)
            {
                return;
            }
            this.hasBeenStarted = false;

            // The dispatcher cannot be restarted, so replies that arrive after Stop are never
            // delivered to listeners.
            this._dispatcher.Dispose();

            // Wakes the worker so that it observes the cancellation right away instead of waiting
            // out its 100 ms timeout.
            bool firedSet = this.sendWaitHandle.Set();
            this.cancellationTokenSource.Cancel();

            // thread is backgrounded, we shouldnt have to wait to set this off
            new Thread(this.CloseHandle) { IsBackground = true }.Start();
        }

        public void EnsureStarted()
        {
            if (!hasBeenStarted)
            {
                Start();
            }
        }

        /// <summary>
        /// Callable from any thread: the queue is concurrent, and only the worker thread dequeues
        /// from it.
        /// </summary>
        public void SendPackets(params PacketInformation[] packets)
        {
            foreach (PacketInformation packet in packets)
            {
                this.packets.Enqueue(packet);
            }
            bool set = this.sendWaitHandle.Set();
        }

        // Should execute in its own thread
        private void WriteInternal()
        {
            Thread.CurrentThread.Name = "PriorityShellFileIO";
            
            while (!cancellationToken.IsCancellationRequested)
            {
                // A 100 ms timeout, or WAIT_IO_COMPLETION after running reply callbacks, falls
                // through to the branch below.
                if (WaitForSingleObjectEx(this.sendWaitHandle.SafeWaitHandle, 100, true) == SymbolLayout.WAIT_OBJECT_0)
                {
                    PacketInformation packetInformation;
                    
                    bool underLimit = false;
                    // Stops dispatching once 8000 requests are outstanding. The remaining packets
                    // stay queued until a later signal.
                    while ((underLimit = this.packetInformation.Count < 8000) && this.packets.TryDequeue(out packetInformation))
                    {
                        this.Send(packetInformation);
                    }

                    if (!underLimit)
                    {
                        Console.WriteLine(string.Format("Outstanding: {0}: Qued: {1}", this.packetInformation.Count, this.packets.Count));
                    }
                }
                else if (this.packetInformation.Count == 0)
                {
                    // Without a fresh signal, only one queued packet is sent per pass, and only
                    // when nothing is outstanding.
                    if (this.packets.Count > 0)
                    {
                        PacketInformation packetInformation;
                        if (this.packets.TryDequeue(out packetInformation))
                        {
                            this.Send(packetInformation);
                        }
                    }
                }
            }
        }
       
        private void Send(PacketInformation packet)
        {
            int success = 0;

            try
            {
                IpOptionInformation op = new IpOptionInformation()
                {
                    Ttl = (byte) packet.Hop,
                    Tos = packet.ToS
                };

                // Wraps to 0 after uint.MaxValue. An id that is still outstanding would make
                // Dictionary.Add throw.
                uint dwReqXid = this.dwXid == uint.MaxValue ? this.dwXid = 0 : ++this.dwXid;

                GCHandle sendDataHandle;

                int replyBufferSizeActual;

                IntPtr replyBufferActual;

                // send the ping!
                if (packet.TargetAddress.AddressFamily == AddressFamily.InterNetwork)
                {
                    // Subtracts the 20 byte IPv4 header and 8 byte ICMP header from the total
                    // size: PacketSize 64 gives 36 data bytes.
                    byte[] requestData = DockingPaneLoader.UncheckGroup(packet.PacketSize - 28, packet.Cargo);

                    uint packetSize = (uint)requestData.Length;

                    sendDataHandle = GCHandle.Alloc(requestData, GCHandleType.Pinned);

                    // Room for the reply header, the echoed data and 8 + 12 bytes of slack: a 36
                    // byte payload needs header + 56 bytes.
                    replyBufferSizeActual = this.replyBufferSize + (int)packetSize + 8 + 12;

                    replyBufferActual = Marshal.AllocHGlobal(replyBufferSizeActual);

                    IpAddressV4 dest = new IpAddressV4(packet.TargetAddress);

                    if (!packet.AllowFragmentation)
                    {
                        // Sets the IP don't-fragment flag.
                        op.Flags = 0x02;
                    }

                    success = IcmpSendEcho2Ex(
                        this.icmpHandle,
                        IntPtr.Zero,    // for the ICMP handle to signal success - we use the apcHandle instead
                        this.apcRoutine,
                        dwReqXid,
                        this.sourceAddress,
                        dest,
                        sendDataHandle.AddrOfPinnedObject(),
                        (short)packetSize,
                        ref op,
                        replyBufferActual,
                        replyBufferSizeActual,
                        (int)packet.Timeout.TotalMilliseconds);
                }
                else if (packet.TargetAddress.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    // Subtracts the 40 byte IPv6 header and 8 byte ICMPv6 header: PacketSize 64
                    // gives 16 data bytes.
                    byte[] requestData = DockingPaneLoader.UncheckGroup(packet.PacketSize - 48, packet.Cargo);

                    uint packetSize = (uint)requestData.Length;

                    sendDataHandle = GCHandle.Alloc(requestData, GCHandleType.Pinned);

                    replyBufferSizeActual = this.replyBufferSizeV6 + (int)packetSize + 8 + 12;

                    replyBufferActual = Marshal.AllocHGlobal(replyBufferSizeActual);

                    SocketAddressV6 dest = new SocketAddressV6(packet.TargetAddress);

                    success = Icmp6SendEcho2(
                        this.icmpV6Handle,
                        IntPtr.Zero,    // for the ICMP handle to signal success - we use the apcHandle instead
                        this.apcRoutine,
                        dwReqXid,
                        ref sourceAddressV6,
                        ref dest,
                        sendDataHandle.AddrOfPinnedObject(),
                        (short)packetSize,
                        ref op,
                        replyBufferActual,
                        replyBufferSizeActual,
                        (int)packet.Timeout.TotalMilliseconds);
                }
                else
                {
                    throw new Exception("Unknown target address family");
                }

                // TimeSent is the baseline for the measured latency in OnEchoReply, so it is
                // stamped right after the send call.
                packet.SetSentNow();

                // Read right after the P/Invoke, before any other call that sets the last error
                // can overwrite it.
                int lastError = Marshal.GetLastWin32Error(); // we call this right at the end because theres lots of code in-between

                if (success == 0 && lastError == ERROR_IO_PENDING) // this is normal
                {
                    AddInformation ai = new AddInformation
                    {
                        PI = packet,
                        replyBuffer = replyBufferActual,
                        gch = sendDataHandle
                    };
                    // Only a pending request is tracked. Its buffers stay allocated until the APC
                    // fires.
                    this.packetInformation.Add(dwReqXid, ai);
                }
                else
                {
                    // No APC will fire for a failed send, so the buffers are released here and the
                    // listener is told synchronously on this thread.
                    Marshal.FreeHGlobal(replyBufferActual);
                    sendDataHandle.Free();

                    Win32Exception fail = new Win32Exception(lastError);
                    packet.SetDidTimeout(string.Format("Send Failure: LastError={0}: {1}", lastError, fail.Message));

                    if (this.onPacketResponse != null)
                    {
                        this.onPacketResponse(this, packet);
                    }
                }
            }
            catch (Exception ex)
            {
                if (this.onContextException != null)
                {
                    this.onContextException(new Exception("Packet sent error - result=" + success, ex), packet.CollectorID);
                }
            }
        }

        /// <summary>
        /// Runs as an APC on the worker thread during its alertable wait, so the dictionary needs
        /// no lock.
        /// </summary>
        private void OnEchoReply(uint dwXid, IntPtr ioStatusBlock, uint dwReserved)
        {
            // 1) we assemble the response packet and any errors (i.e. ttl expire, timeout)
            // 2) we filter the dictionary of packets and remove the replies we got
            ResponseNotifier foundInfo = new ResponseNotifier();
            foundInfo.Owner = this;

            // we need the current time to calculate RTT - do it soon after we get the packet
            long cachedNow = DateTime.UtcNow.Ticks;

            // Throws KeyNotFoundException if the id is not tracked. Nothing here catches it, and
            // the exception propagates out of a native callback.
            foundInfo.Info = this.packetInformation[dwXid];
            this.packetInformation.Remove(dwXid);
            IEchoReply responseHeader;
            
            if (foundInfo.Info.PI.TargetAddress.AddressFamily == AddressFamily.InterNetwork)
            {
                responseHeader = (IEchoReply)Marshal.PtrToStructure(foundInfo.Info.replyBuffer, typeof(EchoReply));
            }
            else
            {
                responseHeader = (IEchoReply)Marshal.PtrToStructure(foundInfo.Info.replyBuffer, typeof(EchoReplyV6));
            }

            // Both the header and the address bytes have been copied out of the buffer, so it can
            // be freed now.
            Marshal.FreeHGlobal(foundInfo.Info.replyBuffer);
            foundInfo.Info.gch.Free();

            // These statuses are recorded as timeouts and are not reported as errors.
            if (responseHeader.Status == IP_STATUS.IP_REQ_TIMED_OUT
                || responseHeader.Status == IP_STATUS.IP_DEST_HOST_UNREACHABLE
                || responseHeader.Status == IP_STATUS.IP_DEST_NET_UNREACHABLE
                || responseHeader.Status == IP_STATUS.IP_GENERAL_FAILURE)
            {
                foundInfo.Info.PI.SetDidTimeout();
            }
            else if (responseHeader.Status == IP_STATUS.IP_SUCCESS || responseHeader.Status == IP_STATUS.IP_TTL_EXPIRED_TRANSIT)
            {
                // Ticks are 100 ns, so 10000 ticks equal 1 ms. For example, 25,000 ticks gives 2.5
                // ms.
                float diffTicksMilli = ((cachedNow - foundInfo.Info.PI.TimeSent) / 10000f);
                float triptime = responseHeader.RoundTripTime;

                // 0 means send and return within 1 millisecond, we can do better accuracy than that with the diff between now and timesent
                if (diffTicksMilli < triptime + 2 || triptime == 0)
                {
                    foundInfo.Info.PI.SetLatency(diffTicksMilli);
                }
                else
                {
                    foundInfo.Info.PI.SetLatency(triptime);
                }

                foundInfo.Info.PI.SetReplyAddress(new IPAddress(responseHeader.Address));
            }
            else
            {
                foundInfo.Info.PI.SetDidTimeout();
                if (this.onContextException != null)
                {
                    this.onContextException(new Exception("PingTest result failed! value=" + responseHeader.Status),
                        foundInfo.Info.PI.CollectorID);
                }
            }
            
            this.actionsSinceLastPropagation.Add(new Action(foundInfo.Raise));

            // processBusy is 1 unless OnEchoReply is re-entered. Re-entrant calls only add to the
            // batch and leave triggerAgain set.
            Interlocked.Increment(ref this.processBusy);

            try
            {
                if (this.processBusy == 1)
                {
                    // The dispatcher enqueues the actions synchronously, so the list can be
                    // cleared right after the call.
                    this._dispatcher.ExecuteOnThread(this.actionsSinceLastPropagation);
                    this.actionsSinceLastPropagation.Clear();
                    this.triggerAgain = false;
                }
                else
                {
                    this.triggerAgain = true;
                }
            }
            finally
            {
                Interlocked.Decrement(ref this.processBusy);
            }
        }

        private void TriggerOnContextException(Exception ex)
        {
            var handler = this.onContextException;
            
            if (handler != null)
            {
                // A null collector ID marks an error that has no collector behind it.
                handler(ex, null);
            }
        }

        private void RunWorkerTask()
        {
            this.threadPrioritySetter();
            this.WriteInternal();
        }

        private void CloseHandle()
        {
            // Closed off the calling thread, after cancellation. Requests still pending on the
            // handles may be abandoned.
            bool v4Complete = IcmpCloseHandle(this.icmpHandle);
            bool v6Complete = IcmpCloseHandle(this.icmpV6Handle);
        }
    }
}
