/*
 * Client end of the message transport. Messages go out through SendMessageAsync, while incoming
 * messages, context exceptions and connection changes arrive as events. Remotable services
 * register on it, and because it is IDisposable, its holder must dispose it.
 */
using System;

namespace Remoting
{
    public interface IClientTransport : IDisposable
    {
        event Action<Message> TraceMessage;

        event MessageReceivedHandler MessageReceivedEvent;

        event EventHandler<Exception> ContextExceptionEvent;

        event ConnectionChangedHandler ConnectionChangedEvent;

        void SendMessageAsync(Message message);

        bool IsConnected
        {
            get;
        }

        string GetAddress();

        void Disconnect();

        void RegisterRemotable(Remotable service);

        void UnregisterRemotable(Remotable service);

        void DispatchAction(Action action);

        string GetSingletonServiceIDByName(string name);
    }
}
