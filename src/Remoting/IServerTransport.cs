/*
 * Server end of the message transport. Sends address a client by integer id, and received messages
 * carry the sender's ClientInfo. Client connect, start and disconnect, plus socket activity,
 * arrive as events. Services register per instance or as a named singleton.
 */
using System;

namespace Remoting
{
    public interface IServerTransport : IDisposable
    {
        event Action<Message> TraceMessage;

        event ClientMessageReceivedHandler MessageReceivedEvent;

        event EventHandler<Exception> ContextExceptionEvent;

        event SocketEventHandler SocketEventOccured;

        event ClientChangedHandler ClientDisconnectedEvent;

        event ClientChangedHandler ClientConnectedEvent;

        event ClientChangedHandler ClientConnectionStartedEvent;

        void SendMessageAsync(int clientID, Message message);

        void RegisterRemotable(RemotableService service);

        void UnregisterRemotable(RemotableService service);

        void RegisterAsServiceSingleton(string serviceName, RemotableService service);

        void Shutdown();

        void StopListeningForClients();
    }
}
