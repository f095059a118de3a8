/*
 * Carries remoting messages over one TCP connection as framed packets, where each frame is a
 * one-byte directive and a four-byte length followed by the payload. Connect opens the socket,
 * starts the transport loop that reads frames, and waits for the handshake reply that sets
 * NegotiatedAPI, the singleton table and IsConnected. Outgoing packets pass through a blocking
 * send queue drained by SendLoop. Incoming message frames pass through a receive queue drained by
 * ReceiveLoop, which routes them to registered Remotable services by contract ID. Actions posted
 * with DispatchAction run on the thread pool, and errors from the loops surface through
 * ContextExceptionEvent until the first handled disconnect or Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Remoting
{
    /// <summary>
    /// One instance owns one socket at a time; its send and receive threads start once and are
    /// reused by later Connect calls, since the queues they drain belong to the instance.
    /// </summary>
    public class BasicTcpClient : IClientTransport, IDisposable
    {
        public event Action<Message> TraceMessage;

        public bool IsConnected
        {
            get;
            private set;
        }

        /// <summary>
        /// Zero until a handshake reply with a positive API number arrives; SendMessageAsync and
        /// ReceiveLoop pass this value to GetSerializer, so traffic before the handshake uses
        /// whatever serializer zero maps to.
        /// </summary>
        public int NegotiatedAPI
        {
            get;
            private set;
        }

        public HandshakeResponse HandshakeResponse
        {
            get;
            private set;
        }

        /// <summary>
        /// Reads the table filled from the handshake reply; throws before any accepted handshake,
        /// and for a name the reply did not list.
        /// </summary>
        public string GetSingletonServiceIDByName(string name)
        {
            if (Singletons == null)
                throw new Exception("No Handshake yet");
            if (Singletons.TryGetValue(name, out var singleton))
                return singleton;
            throw new Exception($"No singleton service registered with name {name}");
        }

        public event EventHandler<Exception> ContextExceptionEvent;
        public event MessageReceivedHandler MessageReceivedEvent;
        public event ConnectionChangedHandler ConnectionChangedEvent;

        public event EventHandler SocketReceivedEvent;
        public string GetAddress()
        {
           return _address;
        }

        public BasicTcpClient(APIInfo apiInfo)
        {
            _apiInfo = apiInfo;
            _contractHelper = ContractHelper.Instance.Helpers[ConstructType.Client];
        }

        /// <summary>
        /// Drops the report once a disconnect has been handled or Dispose has cancelled the token,
        /// so errors from the closing socket do not reach subscribers. Nothing in this class clears
        /// _forceDisconnect, so the suppression also holds after a later Connect.
        /// </summary>
        private void InvokeConextExceptionEvent(Exception obj)
        {
            if (_forceDisconnect)
                return;
            if (_cancellationToken.IsCancellationRequested)
                return;
            ContextExceptionEvent?.Invoke(this, obj);
        }

        /// <summary>
        /// Starts the action on a task marked long running, so the scheduler may give it a
        /// dedicated thread; the task is not awaited and the caller returns at once.
        /// </summary>
        private void DiscardContinuationContext(Action act)
        {
            var task = Task.Factory.StartNew(act,TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Returns the server's handshake reply, or throws if the socket connect fails, the server
        /// rejects the API version, or no reply arrives within 30 seconds; on any failure the
        /// stream and client are closed before rethrowing.
        /// </summary>
        public async Task<HandshakeResponse> Connect(string host, int port, bool onlyForConnectionVerification = false)
        {
            if (IsConnected)
                Disconnect();
            _address = $"{host.Trim()}:{port}"; 

            // The atomic swap from 0 to 1 lets the send and receive loops start only once per
            // instance, even when Connect runs again or concurrently.
            if (Interlocked.CompareExchange(ref _loopsStarted, 1, 0) == 0)
            {
                DiscardContinuationContext(SendLoop); // note this is NOT awaited
                DiscardContinuationContext(ReceiveLoop);
            }
            // Replaced on every attempt; TransportLoop completes whichever promise is current when
            // the reply arrives.
            _handshakePromise = new TaskCompletionSource<HandshakeResponse>();
            if (!onlyForConnectionVerification)
                StartHeartbeat();
            _client = new TcpClient();
            try
            {
                await _client.ConnectAsync( host, port);
                _stream = _client.GetStream();
                // One frame reader per successful socket connect; it reads the reply that
                // completes _handshakePromise.
                DiscardContinuationContext(TransportLoop);
                
                ClientSendHandshakeRequest(); // start handshake

                // On the 30-second timeout the connection is closed, so a late response is not
                // applied.
                var handshaketimeout = Task.Delay(TimeSpan.FromSeconds(30));
                if (await Task.WhenAny(handshaketimeout, _handshakePromise.Task) == handshaketimeout)
                    throw new Exception("Handshake response timeout");
                
               var resp = await _handshakePromise.Task; // get the response and throw exceptions if any, or return the response
                return resp;

            }
            catch (Exception)
            {
                // HandleDisconnect acts only when IsConnected is already true, which needs an
                // accepted handshake; the explicit dispose and close below cover the earlier
                // failures.
                HandleDisconnect(true);
                _stream?.Dispose();
                _client.Close();
                throw;
            }
        }

        /// <summary>
        /// Drains _outputQueue: each action posted by DispatchAction is run with Task.Run, and its
        /// failure is reported through ContextExceptionEvent instead of being thrown. Each Connect
        /// without the verification flag starts another such consumer on the same queue. The loop
        /// ends when Dispose cancels the token or completes the block.
        /// </summary>
        private async void StartHeartbeat()
        {
            try
            {
                while (!_cancellationToken.IsCancellationRequested && await _outputQueue.OutputAvailableAsync(_cancellationToken.Token))
                {
                    try
                    {
                        var task = Task.Run(_outputQueue.Receive());
                        ObserveFaults(task);
                    }
                    catch (Exception e)
                    {
                        InvokeConextExceptionEvent(e);
                    }
                }
            }
            catch (OperationCanceledException) { }
        }

        /// <summary>
        /// The continuation runs only for a faulted task, so its exception is observed and reported
        /// rather than lost.
        /// </summary>
        private void ObserveFaults(Task task)
        {
            task.ContinueWith(TaskUnhandledExceptionHandler, TaskContinuationOptions.OnlyOnFaulted);
        }

        private void TaskUnhandledExceptionHandler(Task t)
        {
            // Only the first inner exception of the aggregate is reported.
            InvokeConextExceptionEvent(t.Exception.InnerException);
        }

        /// <summary>
        /// Queues the action for the consumer loop in StartHeartbeat; once Dispose has completed
        /// the block, Post returns false and the action is dropped.
        /// </summary>
        public void DispatchAction(Action act)
        {
            var res = _outputQueue.Post(act);
        }

        /// <summary>
        /// Runs on its own thread for one connection, reading a 5-byte header and then the payload
        /// it announces. Message frames go to the receive queue, handshake frames are handled here.
        /// It returns on a failed read, a negative length, cancellation or a rejected handshake,
        /// and any other directive byte throws out of the loop.
        /// </summary>
        private void TransportLoop()
        {
            Thread.CurrentThread.Name = "ClientTransportLoop";
            // 5 bytes for the header (4 + 1 for type)
            var header = new byte[5];
            int bp = 0;
            while (!_cancellationToken.IsCancellationRequested)
            {
                if (TransportHelper.ReadBytes(_stream, header, 5) == -1) // blocking read exactly 5 bytes 
                {
                    HandleDisconnect(true);
                    return;
                }
                if (_cancellationToken.IsCancellationRequested) // dispose called while blocking read returned .. 
                    return;
               
                TransportDirective dir = (TransportDirective) header[0];
                if (dir != TransportDirective.Message && dir != TransportDirective.Handshake)
                    throw new Exception("Handshake/Message frame expected");

                // The length comes from bytes 1 to 4 in BitConverter's native byte order, the same
                // order SendLoop writes; for example bytes 10 00 00 00 on a little-endian machine
                // announce a 16-byte payload.
                bp = BitConverter.ToInt32(header, 1);
                if (bp < 0)
                {
                    HandleDisconnect(true);
                    return;
                }
                // read the message ...
                var buffer = ReadPayload(bp);
                // Raised after every payload read, including a failed one, because it comes before
                // the null check.
                SocketReceivedEvent?.Invoke(this, new EventArgs());
                if (buffer == null)
                {
                    HandleDisconnect(true);
                    return;
                }
                if (_cancellationToken.IsCancellationRequested) 
                    return;

                if (dir == TransportDirective.Message)
                {
                    // Once Dispose has completed adding, message frames are discarded instead of
                    // queued.
                    if (!_receiveQueue.IsAddingCompleted) // if it is, tough luck, dropping on the floor... 
                        _receiveQueue.TryAdd(new TransportPacket()
                        {
                            Bytes = buffer
                        }); // this is a fire and forget event hand off , not awaiting for the item to be consumed 				
                }
                else if (dir == TransportDirective.Handshake)
                {       
                    // An empty handshake frame from the server is answered by sending the request
                    // again.
                    if (buffer.Length == 0)
                        ClientSendHandshakeRequest();
                    else
                    {   
                        HandshakeResponse = Remoting.HandshakeResponse.Deserialize(buffer);
                        // A positive API number means the server accepted; otherwise the reply's
                        // Error text becomes the exception Connect rethrows, and this loop
                        // returns.
                        if (HandshakeResponse.NegotiatedAPI > 0)
                        {
                            NegotiatedAPI = HandshakeResponse.NegotiatedAPI;
                            Singletons = HandshakeResponse.ServiceSingletons;
                            // A repeated accepting reply still refreshes NegotiatedAPI and the
                            // singleton table, but only the first completes the promise and raises
                            // Connected.
                            if (!_handshakePromise.Task.IsCompleted)
                            {
                                IsConnected = true;
                                ConnectionChangedEvent?.Invoke(this, ConnectionState.Connected);
                                _handshakePromise.SetResult(HandshakeResponse);
                            }
                        }
                        else
                        {
                            // A rejection after the promise is already settled is ignored and
                            // reading continues.
                            if (!_handshakePromise.Task.IsCompleted)
                            {
                                _handshakePromise.SetException(new Exception(HandshakeResponse.Error));
                                return;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads exactly length bytes, or returns null if the stream ends first. Payloads up to
        /// 81920 bytes go into one buffer; larger ones are read in chunks of that size into a
        /// MemoryStream, so a 200000-byte payload is read as 81920, 81920 and 36160 bytes and then
        /// copied into one array.
        /// </summary>
        private byte[] ReadPayload(int length)
        {
            const int chunkSize = 81920;
            if (length <= chunkSize)
            {
                var buffer = new byte[length];
                return TransportHelper.ReadBytes(_stream, buffer, length) == -1 ? null : buffer;
            }
            using (var payload = new MemoryStream())
            {
                var chunk = new byte[chunkSize];
                var remaining = length;
                while (remaining > 0)
                {
                    var count = Math.Min(remaining, chunkSize);
                    if (TransportHelper.ReadBytes(_stream, chunk, count) == -1)
                        return null;
                    payload.Write(chunk, 0, count);
                    remaining -= count;
                }
                return payload.ToArray();
            }
        }

        /// <summary>
        /// Built from the APIInfo given to the constructor and queued for SendLoop, which writes it
        /// once _stream is set.
        /// </summary>
        private void ClientSendHandshakeRequest()
        {
            var req = new HandshakeRequest()
            {
                AppVersion = _apiInfo.AppVersion,
                PeerDescription = _apiInfo.Description,
                APIVersion = _apiInfo.APIVersion,
                LowestAPIVersion = _apiInfo.LowestAPIVersion
            };
            var success = _sendQueue.TryAdd(new TransportPacket()
            {
                Bytes = req.Serialize(), 
                Directive =  TransportDirective.Handshake
            });

        }

        /// <summary>
        /// Serializes on the caller's thread with the serializer for NegotiatedAPI and returns
        /// without waiting; SendLoop writes the packet later, and a write failure goes to
        /// ContextExceptionEvent, not to the caller.
        /// </summary>
        public void SendMessageAsync(Message message)
        {
           var serializer = _contractHelper.GetSerializer(NegotiatedAPI);
          var success = _sendQueue.TryAdd(new TransportPacket()
            {
                Bytes = message.Serialize(serializer), Directive = TransportDirective.Message
            });

        }

        /// <summary>
        /// Consumes the receive queue on its own thread until Dispose completes adding and the
        /// queue is drained. Each frame is deserialized with the serializer for NegotiatedAPI and
        /// routed by its Contract to a registered Remotable, and every routed or unrouted message
        /// then raises MessageReceivedEvent.
        /// </summary>
        private void ReceiveLoop()
        {
            Thread.CurrentThread.Name = "ClientReceiveLoop";
            try
            {
                foreach (var queueitem in _receiveQueue.GetConsumingEnumerable())
                {

                    try
                    {
                        var message = Message.Deserialize(_contractHelper.GetSerializer(NegotiatedAPI), queueitem.Bytes);
                        if (message == null)
                        {
                            // The raw bytes are included as Base64 so the packet can be inspected
                            // from the report.
                            InvokeConextExceptionEvent(new Exception($"BasicTCPClient:Could not deserialize packet '{Convert.ToBase64String(queueitem.Bytes)}'"));
                            continue;
                        }
                        TraceMessage?.Invoke(message);

                        try
                        {
                            if (_services.TryGetValue(message.Contract, out var remotable))
                            {
                                remotable.ReceivedMessage(message);
                            }
                            else
                            {
                                // An event for a contract with no registered service is answered
                                // with an unsubscribe for that function, sent without waiting;
                                // other message types for unknown contracts only reach
                                // MessageReceivedEvent.
                                if (message.Type == MessageType.InvokeEvent)
                                {
                                    // service not avalible, the client must have subscribed posthumusly, the client needs to send an unsubscribe events message
                                    // not an exception, since its a common flow, do not await the response, just fire away ..
                                    var m = new Message(MessageType.EventUnscubscribe, message.Contract, message.FunctionName, new object[0]);
                                    SendMessageAsync(m);
                                }
                            }

                            MessageReceivedEvent?.Invoke(message);
                        }
                        catch (Exception e)
                        {
                            InvokeConextExceptionEvent(e);
                        }
                    }
                    catch (Exception e)
                    {
                        // The inner handler covers the service and subscriber callbacks, this one
                        // covers deserialization and tracing, so one bad frame does not stop the
                        // loop.
                        InvokeConextExceptionEvent(e);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }
        /// <summary>
        /// Writes each queued packet as a 5-byte header, the directive byte then the payload length
        /// as a 4-byte int, followed by the payload, flushing after each. Packets taken while
        /// _stream is null are dropped; a write failure is reported and the loop moves on.
        /// </summary>
        private void SendLoop()
        {
            Thread.CurrentThread.Name = "ClientSendLoop";

            try
            {
                // each transport packet is ready to be sent, from ether the caller thread (client) or the server send thread 
                // due to serialization overhead the send thread is responsible for creating these. 
                foreach (var packet in _sendQueue.GetConsumingEnumerable())
                {
                    try
                    {
                        if (_stream != null)
                        {
                            
                            var header = new byte[5];
                            //leave one for the directive
                            header[0] = (byte)packet.Directive;
                            // 4 (int) bytes for the length of the message
                            BitConverter.GetBytes(packet.Bytes.Length).CopyTo(header, 1);
                            _stream.Write(header, 0, 5);
                            // write the message
                            _stream.Write(packet.Bytes, 0, packet.Bytes.Length);
                            _stream.Flush();
                        }
                    }
                    catch (Exception e)
                    {
                        InvokeConextExceptionEvent(e);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        public void Disconnect()
        {
            HandleDisconnect(false);
        }
        /// <summary>
        /// Runs only while connected, so repeated calls from the transport loop, Connect's error
        /// path and Dispose raise ConnectionChangedEvent at most once. byAssumption marks a drop
        /// detected from the socket (ForcefullyDisconnected) as opposed to a requested close
        /// (GracefullyDisconnected).
        /// </summary>
        private void HandleDisconnect(bool byAssumption)
        {
            if (!IsConnected)
                return;
            IsConnected = false;
            _forceDisconnect = true; // no internally induced reconnects if state is disconnected ..

            try
            {
                // Errors while disposing are swallowed so the state change below is still raised.
                _stream?.Dispose();
            }
            catch (Exception e)
            {
            }

            ConnectionChangedEvent?.Invoke(this, byAssumption ? ConnectionState.ForcefullyDisconnected : ConnectionState.GracefullyDisconnected);
        }

        /// <summary>
        /// The cancellation state doubles as the disposed flag, so only the first call does work.
        /// Completing the queues lets SendLoop and ReceiveLoop leave their consuming loops after
        /// draining what is queued; Disconnect then closes the stream if connected.
        /// </summary>
        public void Dispose()
        {
            if (_cancellationToken.IsCancellationRequested)
                return;

            _receiveQueue.CompleteAdding();
            _sendQueue.CompleteAdding();
            _outputQueue.Complete();

            _cancellationToken.Cancel();
            Disconnect();
        }

        private const int pathHandle = 5;

        /// <summary>
        /// Removes the service by ContractID; an unknown ID is ignored.
        /// </summary>
        public void UnregisterRemotable(Remotable service)
        {
            Remotable outService = null;
            var succ = _services.TryRemove(service.ContractID, out outService);
        }

        /// <summary>
        /// Keyed by ContractID; if that ID is already registered the existing service stays and
        /// this one is not added.
        /// </summary>
        public void RegisterRemotable(Remotable service)
        {
            _services.TryAdd(service.ContractID, service);
        }

        /// <summary>
        /// Looked up by message.Contract in ReceiveLoop.
        /// </summary>
        ConcurrentDictionary<string, Remotable> _services = new ConcurrentDictionary<string, Remotable>();
        /// <summary>
        /// Filled from caller threads and the transport loop, drained only by SendLoop.
        /// </summary>
        BlockingCollection<TransportPacket> _sendQueue = new BlockingCollection<TransportPacket>();
        BlockingCollection<TransportPacket> _receiveQueue = new BlockingCollection<TransportPacket>();
        BufferBlock<Action> _outputQueue = new BufferBlock<Action>();
       
        TcpClient _client;
        string _address;
        /// <summary>
        /// Set on the first handled disconnect; from then on InvokeConextExceptionEvent reports
        /// nothing.
        /// </summary>
        private bool _forceDisconnect;
        private int _loopsStarted;
        NetworkStream _stream;
        /// <summary>
        /// Cancelled by Dispose; it stops the loops and marks the instance disposed.
        /// </summary>
        private CancellationTokenSource _cancellationToken = new CancellationTokenSource();
        private TaskCompletionSource<HandshakeResponse> _handshakePromise = new TaskCompletionSource<HandshakeResponse>();
        private APIInfo _apiInfo;
        /// <summary>
        /// Singleton service names mapped to IDs from the last accepted handshake reply; null until
        /// then.
        /// </summary>
        private Dictionary<string, string> Singletons;
        private ContractHelper _contractHelper;
    }

}
