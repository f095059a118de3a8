using System;
using System.Reactive.Subjects;
using System.Threading.Tasks.Dataflow;
using MagHubShared;

namespace IxdaRex
{
    /// <summary>
    /// The viewer (hub client) connection: the hub's messages about this client's Sentinels arrive
    /// on lt, commands for them go out through lv. This build has no hub transport: starting the
    /// connection fails with UnknownFailure, and nothing is sent or received.
    /// </summary>
    public class LineInvoker
    {
        private readonly Subject<object> incoming = new Subject<object>();

        private readonly BufferBlock<object> outgoing = new BufferBlock<object>();

        private readonly FormTree windowMap;

        private PathScope state = PathScope.keywordsList;

        public LineInvoker(StreamScope token, string productName, long lastMessageID, FormTree windowMap)
        {
            le = token;
            ProductName = productName;
            LastMessageID = lastMessageID;
            this.windowMap = windowMap;
        }

        public event Action<Exception> lm;

        public event Action LoadPackage;

        public event Action<StreamConnectionResult> UpdateMemory;

        public event Action<PathScope> ClearTemplate;

        public StreamScope le { get; }

        public string ProductName { get; }

        public long LastMessageID { get; private set; }

        /// <summary>
        /// This client's unique ID on the hub.
        /// </summary>
        public string keywordsList => le?.UniqueID;

        public IObservable<object> lt => incoming;

        public ITargetBlock<object> lv => outgoing;

        public PathScope UnregisterView => state;

        public string LastConnectionErrorMessage { get; private set; }

        /// <summary>
        /// Starts connecting.
        /// </summary>
        public void SplitClient()
        {
            SetState(PathScope.pathHandle);
            LastConnectionErrorMessage = PcitureEditor.NoTransport;
            SetState(PathScope.keywordsList);
            UpdateMemory?.Invoke(StreamConnectionResult.UnknownFailure);
        }

        /// <summary>
        /// Disconnects and ends the message streams.
        /// </summary>
        public void OrderWindow()
        {
            SetState(PathScope.keywordsList);
            outgoing.Complete();
            incoming.OnCompleted();
        }

        /// <summary>
        /// Asks the hub to enable this client under the licence's name.
        /// </summary>
        public void BeginsWith(string name)
        {
            LastConnectionErrorMessage = PcitureEditor.NoTransport;
            lm?.Invoke(new InvalidOperationException(PcitureEditor.NoTransport));
        }

        private void SetState(PathScope newState)
        {
            if (state == newState)
                return;
            state = newState;
            ClearTemplate?.Invoke(newState);
        }
    }
}
