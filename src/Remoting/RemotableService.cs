using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace Remoting
{
    /// <summary>
    /// Server-side service base. Each instance gets its own ContractID and registers itself with
    /// the transport it is made for (and, under serviceName, as a singleton clients can look up).
    /// Calls are dispatched by method name; the result, or the exception as a RemoteError, goes
    /// back to the calling client. Event subscriptions are kept per client and dropped when that
    /// client disconnects.
    /// </summary>
    public abstract class RemotableService : IDisposable
    {
        static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        // key = event name
        Dictionary<string, List<Subscription>> subscriptions = new Dictionary<string, List<Subscription>>();

        // key = event name; the handler attached to this object's own event
        Dictionary<string, Delegate> forwarders = new Dictionary<string, Delegate>();

        bool log;

        protected RemotableService(IServerTransport serverTransport, string serviceName, bool log)
        {
            ContractID = Guid.NewGuid().ToString();
            Transport = serverTransport;
            this.log = log;

            if (serverTransport != null)
            {
                serverTransport.RegisterRemotable(this);
                if (serviceName != null)
                    serverTransport.RegisterAsServiceSingleton(serviceName, this);
                serverTransport.ClientDisconnectedEvent += OnClientDisconnected;
            }
        }

        public string ContractID { get; set; }

        public IServerTransport Transport { get; private set; }

        public void OnMessageReceived(ClientInfo client, Message message)
        {
            switch (message.Type)
            {
                case MessageType.InvokeFunction:
                    Invoke(client, message);
                    break;
                case MessageType.EventSubscribe:
                    Subscribe(client.ID, message.FunctionName);
                    break;
                case MessageType.EventUnscubscribe:
                    Unsubscribe(client.ID, message.FunctionName);
                    break;
            }
        }

        void Invoke(ClientInfo client, Message message)
        {
            object result;
            try
            {
                var method = FindMethod(message.FunctionName, message.Args);
                if (method == null)
                    throw new MissingMethodException(GetType().Name, message.FunctionName);
                result = method.Invoke(this, message.Args);
            }
            catch (Exception ex)
            {
                Reply(client, message, null, ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);
                return;
            }

            if (result is Task task)
            {
                task.ContinueWith(t =>
                {
                    if (t.IsFaulted)
                        Reply(client, message, null, t.Exception.InnerException);
                    else if (t.IsCanceled)
                        Reply(client, message, null, new TaskCanceledException(t));
                    else
                        Reply(client, message, t.GetType().IsGenericType ? t.GetResult() : null, null);
                });
            }
            else
            {
                Reply(client, message, result, null);
            }
        }

        MethodInfo FindMethod(string name, object[] args)
        {
            var candidates = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == name && m.GetParameters().Length == args.Length).ToList();
            return candidates.FirstOrDefault(m => m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok))
                ?? candidates.FirstOrDefault();
        }

        void Reply(ClientInfo client, Message request, object result, Exception error)
        {
            if (error != null && log)
                Logger.Warn(error, "Remote call {0} failed", request.FunctionName);

            var response = Message.CreateResponse(request, error == null ? null : new RemoteError(error));
            response.Result = result;
            try
            {
                Transport.SendMessageAsync(client.ID, response);
            }
            catch (Exception ex)
            {
                // The result could not be serialized; the caller gets that as its error.
                response.Result = null;
                response.Error = new RemoteError(ex);
                Transport.SendMessageAsync(client.ID, response);
            }
        }

        void Subscribe(int clientID, string eventName)
        {
            lock (subscriptions)
            {
                if (!subscriptions.TryGetValue(eventName, out var list))
                {
                    var eventInfo = GetType().GetEvent(eventName);
                    if (eventInfo == null)
                        return;
                    var forwarder = CreateForwarder(eventInfo);
                    eventInfo.AddEventHandler(this, forwarder);
                    forwarders.Add(eventName, forwarder);
                    list = new List<Subscription>();
                    subscriptions.Add(eventName, list);
                }
                if (!list.Any(s => s.ClientID == clientID))
                    list.Add(new Subscription(clientID));
            }
        }

        void Unsubscribe(int clientID, string eventName)
        {
            lock (subscriptions)
            {
                if (!subscriptions.TryGetValue(eventName, out var list))
                    return;
                list.RemoveAll(s => s.ClientID == clientID);
                if (list.Count == 0)
                {
                    subscriptions.Remove(eventName);
                    GetType().GetEvent(eventName).RemoveEventHandler(this, forwarders[eventName]);
                    forwarders.Remove(eventName);
                }
            }
        }

        void OnClientDisconnected(ClientInfo client)
        {
            lock (subscriptions)
            {
                foreach (var eventName in subscriptions.Keys.ToArray())
                    Unsubscribe(client.ID, eventName);
            }
        }

        /// <summary>
        /// Builds a handler of the event's own delegate type that hands the name and arguments to
        /// RaiseRemoteEvent.
        /// </summary>
        Delegate CreateForwarder(EventInfo eventInfo)
        {
            var parameters = eventInfo.EventHandlerType.GetMethod("Invoke").GetParameters()
                .Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            EventCallbackHandler callback = RaiseRemoteEvent;
            var body = Expression.Invoke(Expression.Constant(callback), Expression.Constant(eventInfo.Name),
                Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
            return Expression.Lambda(eventInfo.EventHandlerType, body, parameters).Compile();
        }

        void RaiseRemoteEvent(string eventName, object[] args)
        {
            Subscription[] subscribers;
            lock (subscriptions)
            {
                if (!subscriptions.TryGetValue(eventName, out var list))
                    return;
                subscribers = list.ToArray();
            }
            try
            {
                foreach (var subscriber in subscribers)
                    Transport.SendMessageAsync(subscriber.ClientID, new Message(MessageType.InvokeEvent, ContractID, eventName, args));
            }
            catch (Exception ex)
            {
                // Arguments the serializer cannot carry must not fail the code that raised the
                // event.
                Logger.Error(ex, "Remote event {0} could not be sent", eventName);
            }
        }

        public virtual void Dispose()
        {
            if (Transport == null)
                return;
            lock (subscriptions)
            {
                foreach (var forwarder in forwarders)
                    GetType().GetEvent(forwarder.Key).RemoveEventHandler(this, forwarder.Value);
                forwarders.Clear();
                subscriptions.Clear();
            }
            Transport.ClientDisconnectedEvent -= OnClientDisconnected;
            Transport.UnregisterRemotable(this);
        }
    }
}
