using System;
using System.Collections.Concurrent;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using MagHubShared;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using MagHubShared.SessionSyncState;

namespace IxdaRex
{
    /// <summary>
    /// The agent (Sentinel role) connection to the hub: the hub's commands arrive on mk, the
    /// sessions' updates go out through CleanGroup and CloneNetwork, and MarkMenu runs management
    /// calls. This build has no hub transport: starting the connection fails with
    /// UnknownFailure, and nothing is sent or received.
    /// </summary>
    public class PcitureEditor
    {
        internal const string NoTransport = "No hub transport in this build.";

        private readonly Subject<object> incoming = new Subject<object>();

        private readonly ConcurrentDictionary<long, SentinelSessionSyncState> sentStates = new ConcurrentDictionary<long, SentinelSessionSyncState>();

        public PcitureEditor(StreamScope token, string productName, long lastMessageID)
        {
            le = token;
            ProductName = productName;
            LastMessageID = lastMessageID;
            lz = token?.UniqueID;
        }

        public event Action<Exception> Order;

        public event Action<SentinelSessionSyncState[]> CheckActivator;

        public event Action LoadPackage;

        public event Action<StreamConnectionResult> UpdateMemory;

        public event Action<CloseMessage> BatchBuildPane;

        /// <summary>
        /// The configuration token this connection was made from.
        /// </summary>
        public StreamScope le { get; }

        /// <summary>
        /// This agent's unique ID on the hub.
        /// </summary>
        public string lz { get; }

        public string ProductName { get; }

        public long LastMessageID { get; private set; }

        /// <summary>
        /// The hub's messages for this agent.
        /// </summary>
        public IObservable<object> mk => incoming;

        /// <summary>
        /// The hub's ID of this agent, known once connected.
        /// </summary>
        public long SentinelID { get; private set; }

        /// <summary>
        /// True while connected.
        /// </summary>
        public bool IncreaseActivity => ConnectionState == PathScope.versionLength;

        public PathScope ConnectionState { get; private set; } = PathScope.keywordsList;

        public string LastConnectionErrorMessage { get; private set; }

        public void SetLastErrorMessage(string message)
        {
            LastConnectionErrorMessage = message;
        }

        /// <summary>
        /// Starts connecting.
        /// </summary>
        public void SplitClient()
        {
            ConnectionState = PathScope.pathHandle;
            LastConnectionErrorMessage = NoTransport;
            ConnectionState = PathScope.keywordsList;
            UpdateMemory?.Invoke(StreamConnectionResult.UnknownFailure);
        }

        /// <summary>
        /// Disconnects and ends the message stream.
        /// </summary>
        public void OrderWindow()
        {
            ConnectionState = PathScope.keywordsList;
            incoming.OnCompleted();
        }

        /// <summary>
        /// Sends one message to the hub.
        /// </summary>
        public void CloneNetwork(object message)
        {
            if (!IncreaseActivity)
                Order?.Invoke(new InvalidOperationException(NoTransport));
        }

        /// <summary>
        /// Sends a session's update batch; false when it was not delivered.
        /// </summary>
        public Task<bool> CleanGroup(BatchUpdateMessage message)
        {
            return Task.FromResult(IncreaseActivity);
        }

        /// <summary>
        /// Records what the hub holds of a session, so later batches start after it.
        /// </summary>
        public void GenerateConfig(SentinelSessionSyncState state)
        {
            sentStates[state.SessionID] = state;
        }

        /// <summary>
        /// What the hub holds of a session (a new, empty state for a session never sent).
        /// </summary>
        public SentinelSessionSyncState UncheckForm(long sessionID)
        {
            return sentStates.GetOrAdd(sessionID, id => new SentinelSessionSyncState { SentinelID = SentinelID, SessionID = id });
        }

        /// <summary>
        /// Runs management calls against the hub service.
        /// </summary>
        public Task MarkMenu(Action<IHubService> call)
        {
            return Task.FromException(new InvalidOperationException(NoTransport));
        }
    }
}
