/*
 * Hosts a TCP server on the loopback address that reads framed requests from each client,
 * negotiates an API version by handshake, and routes messages to services registered by contract
 * ID. Start launches one listener task, one sender loop draining sendQueue, and up to four workers
 * draining dispatchQueue. Each accepted connection gets its own read loop in LoadPackage, which
 * queues service calls onto dispatchQueue and replies through QueueClientResponse onto sendQueue.
 * Clients live in clientInfoCollection keyed by ID. Shutdown cancels the shared token, completes
 * both queues, stops the listener and closes every client.
 */
using IxdaRex;
using IxdaRex.Static_classes;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Remoting
{
    public partial class BasicTcpServer : ServerTransport, IServerTransport, IDisposable
    {
        public event ClientMessageReceivedHandler MessageReceivedEvent;

        public event Action<Message> TraceMessage;

        public event EventHandler<Exception> ContextExceptionEvent;

        public event SocketEventHandler SocketEventOccured;

        public event ClientChangedHandler ClientDisconnectedEvent;

        public event ClientChangedHandler ClientConnectedEvent;

        /// <summary>
        /// Raised as soon as a socket is accepted, before any handshake, carrying only the remote
        /// endpoint.
        /// </summary>
        public event ClientChangedHandler ClientConnectionStartedEvent;

        // key = service contract id
        ConcurrentDictionary<string, RemotableService> serviceCollection = new ConcurrentDictionary<string, RemotableService>();

        // key = service name
        ConcurrentDictionary<string, string> serviceSingletons = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Shared stop flag, checked by the listener and dispatch loops and before raising the
        /// connected, disconnected and message events.
        /// </summary>
        CancellationTokenSource cancelSrc = new CancellationTokenSource();

        public BasicTcpServer(APIInfo apiInfo, string appVersion)
        {
            APIInfo = apiInfo;

            this.appVersion = appVersion;

            // The server-side helper supplies one serializer per negotiated API version, used for
            // both reading and writing messages.
            this.contractHelper = ContractHelper.Instance.Helpers[ConstructType.Server];
        }

        /// <summary>
        /// Outgoing frames, consumed by the single ProcessClientQueueCommands loop, so they are
        /// handled one at a time in queue order.
        /// </summary>
        BlockingCollection<ActivatorAttribute> sendQueue = new BlockingCollection<ActivatorAttribute>();
        /// <summary>
        /// Service invocations produced by client read loops and run by the
        /// DispatchServiceInvocationLoop workers.
        /// </summary>
        BlockingCollection<Action> dispatchQueue = new BlockingCollection<Action>();

        string appVersion = null;
        /// <summary>
        /// Connected clients keyed by their ID; an entry is added when a socket is accepted and
        /// removed once, in CloseClientConnection.
        /// </summary>
        ConcurrentDictionary<int, WindowInfo> clientInfoCollection = new ConcurrentDictionary<int, WindowInfo>();

        TcpListener server = null;
        Task listenerTask = null;
        ContractHelper contractHelper;

        public void Start(int port)
        {
            // Binding to loopback means only processes on the same machine can connect.
            var addr = IPAddress.Loopback;

            server = new TcpListener(addr, port);

            // StartNew with an async delegate yields a Task<Task>; the outer task completes at the
            // first await, while the accept loop keeps running.
            Task<Task> serverTask = Task.Factory.StartNew<Task>(StartListenerTask, TaskCreationOptions.LongRunning);
            Task clientQueueDisp = Task.Factory.StartNew(ProcessClientQueueCommands, TaskCreationOptions.LongRunning);

            const int numThreads = 4;

            // The worker count is the smaller of 4 and the processor count, so a two-core machine
            // gets two dispatch workers.
            for (int i = 0; i < Math.Min(numThreads, Environment.ProcessorCount); i++)
            {
                // A per-iteration copy is needed because a C# for-loop variable is shared, so
                // capturing i directly would give every worker the final value.
                int currThreadNum = i + 1;

                Task disp = Task.Factory.StartNew(() => DispatchServiceInvocationLoop(currThreadNum), TaskCreationOptions.LongRunning);
            }
        }

        private void DispatchServiceInvocationLoop(int threadNum)
        {
            Thread.CurrentThread.Name = "ServiceDispatchLoop #" + threadNum;

            while (!cancelSrc.IsCancellationRequested)
            {
                // GetConsumingEnumerable blocks until an action arrives and ends once
                // CompleteAdding has been called and the queue is empty.
                foreach (var action in dispatchQueue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        // Service exceptions are reported to subscribers, if any, and the worker
                        // carries on with the next queued call.
                        ContextExceptionEvent?.Invoke(this, e);
                    }
                }
            }
        }

        private async Task StartListenerTask()
        {
            Thread.CurrentThread.Name = "MainServerLoop";

            server.Start();

            try
            {
                while (!cancelSrc.IsCancellationRequested) // consumes its own thread
                {
                    // Each client's read loop is started without being awaited, so connections are
                    // served concurrently while this loop goes back to accepting.
                    TcpClient client = await server.AcceptTcpClientAsync();

                    ClientConnectionStartedEvent?.Invoke(new ClientInfo()
                    {
                        EndPoint = client.Client.RemoteEndPoint,
                    });

                    Task loadPackage = LoadPackage(client);
                }
            }
            catch (ObjectDisposedException e)
            {
                // do nothing
            }
            catch (OperationCanceledException cancelEx)
            {
                // do nothing
            }
            catch (SocketException serverEx)
            {
                // do nothing
            }
            catch (Exception ex)
            {
                if (!cancelSrc.IsCancellationRequested)
                    ContextExceptionEvent(this, ex);
            }
            finally
            {
                // Stopping the listener here covers every exit path, including the disposed and
                // socket exceptions raised when Shutdown stops it.
                server.Stop();
            }
        }

        private async Task LoadPackage(TcpClient tcpClient)
        {
            var networkStream = tcpClient.GetStream();

            #region Register new clientInfo

            var client = new WindowInfo
            {
                TcpClient = tcpClient,
                Steam = networkStream
            };

            // A duplicate ID makes TryAdd fail; the connection is then reported and left unread.
            if (!clientInfoCollection.TryAdd(client.ID, client))
            {
                ContextExceptionEvent(this, new Exception("Failed to add new clientInfo to client collection."));
                return;
            }

            #endregion Register new clientInfo

            // Each frame begins with a 5-byte header: byte 0 is the directive and bytes 1 to 4 are
            // the payload length as an Int32 in machine byte order, e.g. 0x10 0x00 0x00 0x00 gives
            // 16 on little-endian hardware.
            byte[] header = new byte[5];

            TransportDirective directive;
            int length;

            // Read transport header
            while (true)
            {
                try
                {
                    // A -1 result is treated as the end of the stream and ends the loop.
                    if (-1 == await networkStream.ReadBytesAsync(header, 5).ConfigureAwait(false))
                        break;

                    directive = (TransportDirective)header[0];
                    length = BitConverter.ToInt32(header, 1);

                    // A negative length cannot be a valid frame, so the connection is closed
                    // rather than allocating.
                    if (length < 0)
                        break;

                    byte[] data = await ReadPayloadAsync(networkStream, length).ConfigureAwait(false);

                    if (data == null)
                        break;

                    SendSocketEvent(SocketEventType.Received, null, length);

                    if (directive == TransportDirective.Message)
                    {
                        // A message arriving before a successful handshake gets an empty handshake
                        // frame in reply, and the loop keeps reading.
                        if (client.NegotiatedAPI <= 0)
                        {
                            RejectConnection(client.ID);
                        }
                        else
                        {
                            var serializer = contractHelper.GetSerializer(client.NegotiatedAPI);

                            var message = Message.Deserialize(serializer, data);

                            TraceMessage?.Invoke(message);

                            if (message != null)
                            {
                                RemotableService service;
                                if (serviceCollection.TryGetValue(message.Contract, out service))
                                {
                                    // A message that already carries an error is answered straight
                                    // away with that error instead of being dispatched to the
                                    // service.
                                    if (message.Error != null)
                                    {
                                        var response = Message.CreateResponse(message, message.Error);

                                        SendMessageAsync(client.ID, response);
                                    }
                                    else
                                    {
                                        // The service call runs on a dispatch worker, so a slow
                                        // service does not hold up reading further frames from
                                        // this client.
                                        dispatchQueue.TryAdd(() =>
                                            {
                                                service.OnMessageReceived(client, message);
                                            });
                                    }

                                }
                                else
                                {
                                    // Unsubscribe messages for an unknown contract are dropped
                                    // silently; any other unknown contract gets a
                                    // ServiceNotFoundException reply.
                                    if (message.Type != MessageType.EventUnscubscribe)
                                    {
                                        // notify the client of the error
                                        var response = Message.CreateResponse(message, null);

                                        var error = new ServiceNotFoundException(message);
                                        response.Error = new RemoteError(error);

                                        SendMessageAsync(client.ID, response);
                                    }
                                }

                                // Subscribers see every deserialized message, whether or not a
                                // service handled it.
                                if (!cancelSrc.IsCancellationRequested)
                                    MessageReceivedEvent?.Invoke(client, message);
                            }
                        }
                    }
                    else if (directive == TransportDirective.Handshake)
                    {
                        var request = HandshakeRequest.Deserialize(data);

                        if (request != null)
                        {
                            HandshakeHelper(client, request);
                        }
                    }

                    // Other directive values are read and discarded.
                    data = null;
                }
                catch (IOException rEx)
                {
                    // read likely interrupted by server when disposing clients
                    // break out of read loop
                    break;
                }
                catch (Exception ex)
                {
                    if (!cancelSrc.IsCancellationRequested)
                        ContextExceptionEvent(this, ex);
                    break;
                }
            }

            // Reached on every loop exit, so the client is removed and the disconnect event is
            // raised once.
            CloseClientConnection(client);
        }

        private static async Task<byte[]> ReadPayloadAsync(System.Net.Sockets.NetworkStream stream, int length)
        {
            const int chunkSize = 81920;

            // The buffer is at most 81920 bytes, so a 200000-byte payload is read as 81920, 81920
            // and 36160; a zero length skips the loop and returns an empty array.
            var chunk = new byte[Math.Min(length, chunkSize)];

            using (var payload = new System.IO.MemoryStream())
            {
                int remaining = length;

                while (remaining > 0)
                {
                    int count = Math.Min(remaining, chunk.Length);

                    // A -1 read mid-payload returns null, which the caller treats as a closed
                    // connection.
                    if (-1 == await stream.ReadBytesAsync(chunk, count).ConfigureAwait(false))
                        return null;

                    payload.Write(chunk, 0, count);
                    remaining -= count;
                }

                return payload.ToArray();
            }
        }

        private void SendSocketEvent(SocketEventType type, string data, int id, int numBytes = 0)
        {
            if (SocketEventOccured != null)
            {
                SocketEventOccured(type, data, id, numBytes);
            }
        }

        private void ProcessClientQueueCommands()
        {
            Thread.CurrentThread.Name = "ClientHandlerLoop";

            try
            {
                // Ends when Shutdown completes adding and the remaining queued items have been
                // handed to ProcessClientQueueCommand.
                foreach (var error in sendQueue.GetConsumingEnumerable())
                {
                    ProcessClientQueueCommand(error);
                }
            }
            catch (OperationCanceledException e)
            {
            }
        }

        private void CloseClientConnections()
        {
            // Closes a snapshot, since a client's own read loop may remove it at the same time.
            foreach (var client in clientInfoCollection.Values.ToArray())
                CloseClientConnection(client);
        }

        private void CloseClientConnection(WindowInfo client)
        {
            try
            {
                // Disposing the stream also ends any pending read in that client's loop; errors
                // from an already-closed stream are ignored.
                client.Steam.Dispose();
            }
            catch (Exception ex)
            {

            }

            WindowInfo removed;
            // Both Shutdown and the client's own read loop can get here, and only the call that
            // actually removes the entry raises the disconnect event.
            if (clientInfoCollection.TryRemove(client.ID, out removed))
                if (ClientDisconnectedEvent != null && !cancelSrc.IsCancellationRequested)
                    ClientDisconnectedEvent(client);
        }

        private void HandshakeHelper(ClientInfo client, HandshakeRequest request)
        {
            var response = CreateHandshakeResponse(request);

            response.AppVersion = appVersion;

            // A positive NegotiatedAPI marks success; only then is the version stored on the
            // client, which lets later Message frames through, and its ID returned.
            if (response.NegotiatedAPI > 0)
            {
                client.NegotiatedAPI = response.NegotiatedAPI;
                response.ClientID = client.ID;
            }

            // The client receives a copy of the singleton map, so later registrations do not alter
            // a response already built.
            response.ServiceSingletons = new Dictionary<string, string>(serviceSingletons);

            if (SocketEventOccured != null)
            {
                string data = Strings.ClientHandshake;

                if (response.NegotiatedAPI > 0)
                {
                    data += Strings.ClientNegAPISuccess + response.NegotiatedAPI;
                }
                else
                {
                    data += response.Error;
                }

                SendSocketEvent(SocketEventType.General, data, 0);
            }

            // The reply is queued even when negotiation failed, and it carries the error text.
            QueueClientResponse(client.ID, response.Serialize(), TransportDirective.Handshake);

            // Raised after the reply is queued, whatever the outcome of the negotiation.
            if (ClientConnectedEvent != null && !cancelSrc.IsCancellationRequested)
            {
                ClientConnectedEvent(client);
            }
        }

        private void RejectConnection(int clientID)
        {
            if (SocketEventOccured != null)
            {
                SendSocketEvent(SocketEventType.General, Strings.ClientHandshakeFail, 0);
            }

            // A null payload is queued as the handshake frame, telling the client it has no
            // negotiated API.
            QueueClientResponse(clientID, null, TransportDirective.Handshake);
        }

        /// <summary>
        /// Returns null for an unknown or already removed ID, which makes the send paths drop the
        /// message.
        /// </summary>
        private WindowInfo GetClient(int ID)
        {
            WindowInfo currInfo = null;
            clientInfoCollection.TryGetValue(ID, out currInfo);
            return currInfo;
        }

        /// <summary>
        /// Despite the name, this only serializes with the client's negotiated serializer and
        /// queues the frame; the actual write happens on the sender loop.
        /// </summary>
        public void SendMessageAsync(int clientID, Message message)
        {
            var client = GetClient(clientID);

            if (client != null)
            {
                var serializer = contractHelper.GetSerializer(client.NegotiatedAPI);

                QueueClientResponse(clientID, message.Serialize(serializer), TransportDirective.Message);
                SendSocketEvent(SocketEventType.SendingMessage, message.FunctionName, 0);
            }
        }

        private void QueueClientResponse(int clientID, byte[] data, TransportDirective directive)
        {
            var client = GetClient(clientID);

            if (client != null)
            {
                // After Shutdown has completed the queue, Add would throw, so responses are
                // dropped instead.
                if (!sendQueue.IsAddingCompleted)
                    sendQueue.Add(new ActivatorAttribute(client, data, directive));
            }
        }

        public ClientInfo FirstClient
        {
            get
            {
                // The dictionary has no defined order, so this returns an arbitrary connected
                // client; if it empties meanwhile, FirstOrDefault yields a null value.
                if (clientInfoCollection.Count > 0)
                    return clientInfoCollection.FirstOrDefault().Value;

                return null;
            }
        }

        public int ClientCount
        {
            get
            {
                return clientInfoCollection.Count;
            }
        }

        /// <summary>
        /// Cancelling first means the disconnect events raised by CloseClientConnections below are
        /// suppressed.
        /// </summary>
        public void Shutdown()
        {
            // cancel accepting new clients
            cancelSrc.Cancel();

            // disable sending of messages
            sendQueue.CompleteAdding();

            // disable processing of requests
            dispatchQueue.CompleteAdding();

            if (server != null)
            {
                // Stopping the listener makes the pending accept throw, which ends
                // StartListenerTask.
                server.Stop();
                server = null;
            }

            CloseClientConnections();
        }

        public void Dispose()
        {
            Shutdown();
        }

        public void UnregisterRemotable(RemotableService service)
        {
            RemotableService currService;

            // Removal is by contract ID, so whichever service holds that ID is removed, not
            // necessarily this instance.
            serviceCollection.TryRemove(service.ContractID, out currService);
        }

        public void RegisterRemotable(RemotableService service)
        {
            // If the contract ID is already registered, the first service stays and this one is
            // ignored.
            serviceCollection.TryAdd(service.ContractID, service);
        }

        public void RegisterAsServiceSingleton(string serviceName, RemotableService service)
        {
            // Maps a name to a contract ID; a name already present keeps its first mapping.
            serviceSingletons.TryAdd(serviceName, service.ContractID);
        }

        public void StopListeningForClients()
        {
            // The accept loop only checks the token between connections, and the same token also
            // suppresses connected, disconnected and message events.
            cancelSrc.Cancel();
        }

        public IReadOnlyDictionary<string, string> GetServiceSingletons()
        {
            // Returns a copy so callers cannot change the server's map.
            return new Dictionary<string, string>(serviceSingletons);
        }
    }
}
