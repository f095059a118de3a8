using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Remoting
{
    /// <summary>
    /// Client-side proxy base. A call becomes an InvokeFunction message to the service with this
    /// ContractID and waits for the Response with the same message ID; an event handler becomes an
    /// EventSubscribe on its first handler and an EventUnscubscribe after its last.
    /// </summary>
    public abstract class Remotable : IDisposable
    {
        // Shared by all proxies: message IDs are unique in the process, and the transport hands a
        // reply to the proxy registered first for its contract, which may be another instance.
        static ConcurrentDictionary<int, KeyValuePair<IClientTransport, WaitableMessageBase>> waitingMessages = new ConcurrentDictionary<int, KeyValuePair<IClientTransport, WaitableMessageBase>>();

        Dictionary<string, Delegate> eventHandlers = new Dictionary<string, Delegate>();

        protected Remotable()
        {
        }

        /// <summary>
        /// Binds the proxy to the singleton service the server registered under serviceName.
        /// </summary>
        protected Remotable(string serviceName, IClientTransport transport)
        {
            ContractID = transport.GetSingletonServiceIDByName(serviceName);
            SetTransport(transport);
        }

        public string ContractID { get; set; }

        public IClientTransport Transport { get; private set; }

        public void SetTransport(IClientTransport transport)
        {
            if (Transport == transport)
                return;
            if (Transport != null)
            {
                Transport.UnregisterRemotable(this);
                Transport.ConnectionChangedEvent -= OnConnectionChanged;
            }
            Transport = transport;
            if (transport != null)
            {
                transport.RegisterRemotable(this);
                transport.ConnectionChangedEvent += OnConnectionChanged;
            }
        }

        protected string GetMemberName(string name)
        {
            return name;
        }

        /// <summary>
        /// Blocking call; waits Globals.Timeout for the reply.
        /// </summary>
        protected T IncreaseActivity<T>(string functionName, params object[] args)
        {
            var task = HidePage<T>(functionName, args);
            try
            {
                task.Wait(Globals.Timeout);
            }
            catch (AggregateException)
            {
            }
            if (!task.IsCompleted)
                throw new TimeoutException(functionName);
            return task.GetAwaiter().GetResult();
        }

        protected void IncreaseActivity(string functionName, params object[] args)
        {
            IncreaseActivity<object>(functionName, args);
        }

        protected Task<T> HidePage<T>([CallerMemberName] string functionName = null)
        {
            return HidePage<T>(functionName, new object[0]);
        }

        protected Task<T> HidePage<T>(string functionName, params object[] args)
        {
            var message = new Message(MessageType.InvokeFunction, ContractID, functionName, args);
            var waitable = new WaitableMessage<T>(message.MessageID);
            waitingMessages[message.MessageID] = new KeyValuePair<IClientTransport, WaitableMessageBase>(Transport, waitable);
            try
            {
                Transport.SendMessageAsync(message);
            }
            catch (Exception)
            {
                waitingMessages.TryRemove(message.MessageID, out _);
                throw;
            }
            return waitable.TaskCompletionSource.Task;
        }

        protected Task HidePage(string functionName, params object[] args)
        {
            return HidePage<object>(functionName, args);
        }

        protected void SubscribeEvent(Delegate handler, string eventName)
        {
            bool first;
            lock (eventHandlers)
            {
                eventHandlers.TryGetValue(eventName, out var current);
                first = current == null;
                eventHandlers[eventName] = Delegate.Combine(current, handler);
            }
            if (first)
                Transport?.SendMessageAsync(new Message(MessageType.EventSubscribe, ContractID, eventName, new object[0]));
        }

        protected void UnsubscribeEvent(Delegate handler, string eventName)
        {
            bool last;
            lock (eventHandlers)
            {
                if (!eventHandlers.TryGetValue(eventName, out var current))
                    return;
                var rest = Delegate.Remove(current, handler);
                last = rest == null;
                if (last)
                    eventHandlers.Remove(eventName);
                else
                    eventHandlers[eventName] = rest;
            }
            if (last && Transport != null && Transport.IsConnected)
                Transport.SendMessageAsync(new Message(MessageType.EventUnscubscribe, ContractID, eventName, new object[0]));
        }

        /// <summary>
        /// Called by the transport for every message addressed to this ContractID.
        /// </summary>
        public void ReceivedMessage(Message message)
        {
            if (message.Type == MessageType.Response)
            {
                if (!waitingMessages.TryRemove(message.MessageID, out var pending))
                    return;
                var waitable = pending.Value;
                // Completed off the receive loop, so a continuation that calls again does not
                // block the loop that must read its reply.
                if (message.Error != null)
                    Task.Run(() => waitable.SetException(new RemoteException(message.Error.ToString())));
                else
                    Task.Run(() => waitable.SetResult(Attach(message.Result)));
            }
            else if (message.Type == MessageType.InvokeEvent)
            {
                Delegate handler;
                lock (eventHandlers)
                    eventHandlers.TryGetValue(message.FunctionName, out handler);
                var args = message.Args;
                for (int i = 0; i < args.Length; i++)
                    args[i] = Attach(args[i]);
                if (handler != null)
                    Transport.DispatchAction(() => handler.DynamicInvoke(args));
            }
        }

        /// <summary>
        /// A service that came back as a value arrives as its proxy, which is bound to this
        /// transport.
        /// </summary>
        object Attach(object value)
        {
            if (value is Remotable proxy && proxy.Transport == null)
                proxy.SetTransport(Transport);
            else if (value is Array array)
                foreach (var item in array)
                    if (item is Remotable itemProxy && itemProxy.Transport == null)
                        itemProxy.SetTransport(Transport);
            return value;
        }

        void OnConnectionChanged(IClientTransport transport, ConnectionState state)
        {
            if (state == ConnectionState.Connected)
                return;
            foreach (var pending in waitingMessages)
                if (pending.Value.Key == transport && waitingMessages.TryRemove(pending.Key, out _))
                    pending.Value.Value.SetCancelled();
        }

        public virtual void Dispose()
        {
            string[] subscribed;
            lock (eventHandlers)
            {
                subscribed = new string[eventHandlers.Count];
                eventHandlers.Keys.CopyTo(subscribed, 0);
                eventHandlers.Clear();
            }
            if (Transport != null && Transport.IsConnected)
                foreach (var eventName in subscribed)
                    Transport.SendMessageAsync(new Message(MessageType.EventUnscubscribe, ContractID, eventName, new object[0]));
            SetTransport(null);
        }
    }
}
