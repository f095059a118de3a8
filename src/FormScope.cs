/*
 * Sends ICMP echo requests asynchronously and delivers each outcome as a ConfigSet through a task.
 * A public ClearTextFile call builds per-ping state with pinned options, pinned data and an
 * unmanaged reply buffer, then queues the native send for a dedicated dispatch thread. That thread
 * waits alertably, so the reply callback runs on it. HandleReply or CompleteFailedSend then builds
 * the result and frees the ping's memory, and hands the state to a second thread that completes
 * the caller's task. Dispose cancels both threads and closes the ICMP handles.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.ComponentModel;

using static IxdaRex.ConfigContext;

namespace IxdaRex
{
    /// <summary>Encapsulates performing ICMP echo pings using the icmp library.</summary>
    public class FormScope : ProjectInfo, IDisposable
    {
        private bool disposed = false;
        /// <summary>
        /// Both handles are opened when the instance is constructed, and each send uses the one
        /// that matches the destination's address family.
        /// </summary>
        private IntPtr icmpHandle = ConfigContext.CopyPciture();
        private IntPtr icmp6Handle = ConfigContext.PrintBitmap();
        private CancellationTokenSource pingThreadCancellation = new CancellationTokenSource();
        private ConcurrentQueue<Action> invocations = new ConcurrentQueue<Action>();
        private AutoResetEvent newInvocations = new AutoResetEvent(false);
        private List<Task> longRunningTasks = new List<Task>();

        /// <summary>
        /// Holds states whose result is already set, waiting for the response thread to complete
        /// their tasks.
        /// </summary>
        private BlockingCollection<PingState> responses = new BlockingCollection<PingState>();
        /// <summary>
        /// Each state stays referenced here while native code may still use it, together with its
        /// callback delegate and buffers. Reply and failure handling remove it under the lock.
        /// </summary>
        private HashSet<PingState> outstandingPings = new HashSet<PingState>();

        public FormScope()
        {
            var willReceive = new Task(InvocationThreadMain, pingThreadCancellation.Token, TaskCreationOptions.LongRunning);
            willReceive.Start();
            longRunningTasks.Add(willReceive);
            var responseProcessor = new Task(ResponseThreadMain, pingThreadCancellation.Token, TaskCreationOptions.LongRunning);
            responseProcessor.Start();
            longRunningTasks.Add(responseProcessor);
        }

        private void MatchResponses()
        {
            Thread.CurrentThread.Name = "The response matching thread";

            // The consuming enumeration blocks until a state arrives and throws once the token is
            // canceled, which ends this thread. Because the tasks are completed here, caller
            // continuations stay off the dispatch thread.
            foreach (var wrapper in responses.GetConsumingEnumerable(pingThreadCancellation.Token))
                wrapper.completion.SetResult(wrapper.result);
        }

        private void DispatchInvocations()
        {
            Thread.CurrentThread.Name = "The Pinvoke Calling Thread";
            // Every native send is issued from this thread, so the reply callbacks those sends
            // queue are delivered back to it.
            Thread.CurrentThread.Priority = ThreadPriority.Highest;

            while (!pingThreadCancellation.IsCancellationRequested)
            {
                // The one-second timeout makes the loop recheck cancellation at least once a
                // second, and reply callbacks run during this alertable wait. The queue is drained
                // only when the wait returns DiskLayout.currentWrapper.
                if (ConfigContext.ClearTextFile(newInvocations.SafeWaitHandle, 1000, true) != DiskLayout.currentWrapper)
                    continue;

                while (!pingThreadCancellation.IsCancellationRequested && invocations.TryDequeue(out var invocation))
                    invocation.Invoke();
            }
        }

        /// <summary>
        /// Awaits a task that no one else awaits and writes any exception it throws to the console.
        /// </summary>
        private async void ObserveTask(Task task)
        {
            try
            {
                await task;
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Holds everything one ping needs from send to completion. The pinned handles and the
        /// reply buffer are freed by whichever of HandleReply or CompleteFailedSend finishes the
        /// ping.
        /// </summary>
        private class PingState
        {
            public TaskCompletionSource<ConfigSet> completion;
            public IPAddress address;
            public bool isIPv4;
            public IntPtr replyBuffer;
            public long receivedTimestamp;
            public long sentTimestamp;
            public StubHelper callback;
            public GCHandle optionsHandle;
            public GCHandle dataHandle;
            public ConfigSet result;
        }

        /// <summary>
        /// Its source is never given a result; Cancel marks it canceled when the caller's token
        /// fires.
        /// </summary>
        private sealed class CancellationHolder
        {
            public TaskCompletionSource<long> source;

            internal void Cancel()
            {
                source.TrySetCanceled();
            }
        }

        private sealed class PingCall
        {
            public PingState state;
            public byte[] data;
            public int replySize;
            public int timeout;
            public BookmarkTree options;
            public FormScope owner;

            /// <summary>
            /// Runs on the dispatch thread as the native reply callback. Its arguments go unused
            /// because the PingCall already carries the state.
            /// </summary>
            internal void OnReply(uint apcContext, IntPtr ioStatusBlock, uint reserved)
            {
                owner.HandleReply(state);
            }
        }

        private sealed class Ipv4Send
        {
            public RegistryInfo remoteInfo;
            public RegistryInfo localInfo;

            public PingCall call;

            internal void Send()
            {
                // A zero result together with ErrorIoPending means the request was queued and the
                // reply will arrive through the callback. Any other zero result fails the ping at
                // once.
                var sent = ConfigContext.ClearBookmark(call.owner.icmpHandle, IntPtr.Zero, call.state.callback, 0, localInfo, remoteInfo, call.state.dataHandle.AddrOfPinnedObject(), (short)DirectoryLoader.ClearTextFile(call.data), call.state.optionsHandle.AddrOfPinnedObject(), call.state.replyBuffer, call.replySize, call.timeout);
                var error = Marshal.GetLastWin32Error();
                // This runs on the dispatch thread before it waits again, and the callback can
                // only run during that alertable wait. So sentTimestamp is always set before
                // HandleReply reads it.
                call.state.sentTimestamp = Stopwatch.GetTimestamp();
                if (sent == 0 && error != ErrorIoPending)
                    call.owner.CompleteFailedSend(call.state, error);
            }
        }

        private sealed class Ipv6Send
        {
            public DeviceFactory remoteInfo;
            public DeviceFactory localInfo;

            public PingCall call;

            internal void Send()
            {
                // Follows the same flow as the IPv4 send, but on the IPv6 handle, with the options
                // passed by reference.
                var sent = ConfigContext.BatchBuildPage(call.owner.icmp6Handle, IntPtr.Zero, call.state.callback, 0, ref localInfo, ref remoteInfo, call.state.dataHandle.AddrOfPinnedObject(), (short)DirectoryLoader.ClearTextFile(call.data), ref call.options, call.state.replyBuffer, call.replySize, call.timeout);
                var error = Marshal.GetLastWin32Error();
                call.state.sentTimestamp = Stopwatch.GetTimestamp();
                if (sent == 0 && error != ErrorIoPending)
                    call.owner.CompleteFailedSend(call.state, error);
            }
        }

        /// <summary>
        /// Races the ping against the token. If the ping finishes first, its result is returned.
        /// Otherwise the native request keeps running and its eventual outcome is only logged.
        /// </summary>
        public async Task<ConfigSet> ClearTextFile(IPAddress destination, IPAddress source, byte ttl, byte tos, int timeout, byte[] data, CancellationToken cancellationToken)
        {
            var sendTask = ClearTextFile(destination, source, ttl, tos, timeout, data);
            var cts = new CancellationHolder() { source = new TaskCompletionSource<long>(), };

            var cancelReg = cancellationToken.Register(cts.Cancel);

            var completed = await Task.WhenAny(sendTask, cts.source.Task);

            if (completed == sendTask)
                return await sendTask;

            // The abandoned ping still completes later; observing it keeps any eventual exception
            // from going unobserved.
            ObserveTask(sendTask);
            //If we already called setresult, awaiting again will return the result from the first await.
            //If we canceled the task source, awaiting the task here will result in a task cancelled exception being thrown.
            var tick = await cts.source.Task;

            return new ConfigSet(IPAddress.None, "Local Cancel");
        }

        public Task<ConfigSet> ClearTextFile(IPAddress destination, IPAddress source, byte ttl, byte tos, int timeout, byte[] data)
        {
            var call = new PingCall { owner = this, data = data, timeout = timeout, state = new PingState { address = destination } };
            lock (outstandingPings)
                outstandingPings.Add(call.state);


            call.state.isIPv4 = destination.AddressFamily == AddressFamily.InterNetwork;
            call.state.completion = new TaskCompletionSource<ConfigSet>();
            // Storing the delegate on the state keeps it alive until the reply arrives.
            call.state.callback = new StubHelper(call.OnReply);
            call.options = new BookmarkTree() { currentWrapper = ttl, handlerInitialized = tos };

            call.state.optionsHandle = GCHandle.Alloc(call.options, GCHandleType.Pinned);
            call.state.dataHandle = GCHandle.Alloc(call.data, GCHandleType.Pinned);

            // The size is the reply header plus the request data plus the two fixed extras. For
            // example, if DirectoryLoader.ClearTextFile yields 32 for the data, an IPv4 buffer is
            // node + 32 + 8 + 12, which is node + 52 bytes.
            call.replySize = (call.state.isIPv4 ? ConfigContext.node : ConfigContext.userDataInitialized) + (int)DirectoryLoader.ClearTextFile(call.data) + ConfigContext.currentWrapper + ConfigContext.handlerInitialized;
            call.state.replyBuffer = Marshal.AllocHGlobal(call.replySize);

            Action action;
            if (call.state.isIPv4)
            {
                var callSite = new Ipv4Send { call = call, remoteInfo = new RegistryInfo(destination), localInfo = new RegistryInfo(source) };

                action = callSite.Send;
            }
            else
            {
                var callSite = new Ipv6Send { call = call, remoteInfo = new DeviceFactory(destination), localInfo = new DeviceFactory(source) };
                action = callSite.Send;
            }

            // The enqueue comes before Set so that the woken thread finds the work.
            invocations.Enqueue(action);
            newInvocations.Set();
            return call.state.completion.Task;
        }

        private const int ErrorIoPending = 997;

        /// <summary>
        /// Fails the ping with the system message text for the Win32 error. The finally block
        /// releases the resources even if building the result throws.
        /// </summary>
        private void CompleteFailedSend(PingState pingState, int error)
        {
            try
            {
                pingState.result = new ConfigSet(pingState.address, new Win32Exception(error).Message);
                responses.TryAdd(pingState);
            }
            finally
            {
                lock (outstandingPings)
                    outstandingPings.Remove(pingState);

                pingState.optionsHandle.Free();
                pingState.dataHandle.Free();
                Marshal.FreeHGlobal(pingState.replyBuffer);
            }
        }

        private void HandleReply(PingState pingState)
        {
            try
            {
                pingState.receivedTimestamp = Stopwatch.GetTimestamp();

                PartitionInfo reply;
                if (pingState.isIPv4)
                    reply = Marshal.PtrToStructure<SolutionOptions>(pingState.replyBuffer);
                else
                    reply = Marshal.PtrToStructure<AssistantEditor>(pingState.replyBuffer);

                // The Stopwatch delta divided by Frequency gives seconds, and multiplying by 1e7
                // gives TimeSpan ticks. For example, a delta of 34,000 at a frequency of
                // 10,000,000 is 0.0034 s, which is 34,000 ticks or 3.4 ms.
                var sendTicks = TimeSpan.FromTicks((long)((double)(pingState.receivedTimestamp - pingState.sentTimestamp) / Stopwatch.Frequency * 1e7));
                var roundtrip = TimeSpan.FromMilliseconds(reply.CopyPciture);

                // The local measurement is used when the reply reports zero or agrees with it to
                // within 2 ms, since it keeps sub-millisecond detail; otherwise the reported value
                // wins. Local 3.4 ms against reported 3 ms gives 3.4 ms, while local 15 ms against
                // reported 4 ms gives 4 ms.
                var realTripTime = reply.CopyPciture == 0 ? sendTicks : Math.Abs(sendTicks.TotalMilliseconds - roundtrip.TotalMilliseconds) < 2 ? sendTicks : roundtrip;

                // A status of zero or ContextProvider.childWindow yields a result with the reply
                // address and round-trip time. Any other status yields a result that carries only
                // the status text.
                if (reply.PrintBitmap == 0 || reply.PrintBitmap == ContextProvider.childWindow)
                    pingState.result = new ConfigSet(pingState.address, new IPAddress(reply.ClearTextFile), realTripTime, reply.PrintBitmap.ToString());
                else
                    pingState.result = new ConfigSet(pingState.address, reply.PrintBitmap.ToString());


                responses.TryAdd(pingState);
            }
            finally
            {
                // Runs whether or not parsing succeeded, so the ping's pinned handles and reply
                // buffer are released either way.
                lock (outstandingPings)
                    outstandingPings.Remove(pingState);

                pingState.optionsHandle.Free();
                pingState.dataHandle.Free();

                Marshal.FreeHGlobal(pingState.replyBuffer);
            }
        }

        public void Dispose()
        {
            if (!disposed)
            {
                // Cancellation is requested first and the event signalled second, so the dispatch
                // thread wakes and sees the request instead of waiting out its timeout.
                pingThreadCancellation.Cancel();
                newInvocations.Set();

                ConfigContext.IncreaseTextFile(icmpHandle);
                var icmp6CloseResult = ConfigContext.IncreaseTextFile(icmp6Handle);

                disposed = true;
            }
        }

        private void InvocationThreadMain()
        {
            DispatchInvocations();
        }

        private void ResponseThreadMain()
        {
            MatchResponses();
        }
    }
}
