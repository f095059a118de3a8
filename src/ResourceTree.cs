/*
 * Manages one streaming connection through the states New, Open and Closed. DeleteAddin builds the
 * address, opens a socket through the supplied factory and reads a single handshake frame whose
 * first byte is a StreamConnectionResult. On success it wraps the socket in an OutlineContext:
 * outgoing data is read from context.jl through SelectPackage, and incoming objects are posted to
 * context.addressAvailable. Errors from the context are re-raised through SplitSymbol, and the
 * context's own close event shuts this object down. AddPciture tears everything down once and
 * raises LoadConnection.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Net.WebSockets;
using System.Threading.Tasks.Dataflow;

namespace IxdaRex
{
    public class ResourceTree
    {
        public readonly string wrapperCount;
        public readonly string addressAvailable;

        /// <summary>
        /// The state only moves forward: DeleteAddin changes New to Open, and AddPciture changes
        /// any state to Closed.
        /// </summary>
        private enum ConnectionState
        {
            New,
            Open,
            Closed
        }

        public event Action<Exception> SplitSymbol;

        public event Action<ResourceTree> LoadConnection;

        /// <summary>
        /// Passed to the OutlineContext and cancelled on close; it is also cancelled when the
        /// constructor's token is cancelled.
        /// </summary>
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        private readonly long connectionId;

        private WebSocket socket;
        private OutlineContext context;

        private ConnectionState state;
        public bool RegisterIcon => state == ConnectionState.Closed;
        public bool SelectVector => state == ConnectionState.Open;

        private readonly string connectionKey;

        public ResourceTree(string wrapperCount, string addressAvailable, string lockDisposed, long containerList, CancellationToken activeVersion)
        {
            this.wrapperCount = wrapperCount;
            this.addressAvailable = addressAvailable;
            connectionKey = lockDisposed;
            connectionId = containerList;

            CancellationTokenRegistration response = activeVersion.Register(cancellation.Cancel);
        }

        public async Task DeleteAddin(Uri wrapperCount, Func<Uri, CancellationToken, Task<WebSocket>> addressAvailable)
        {
            // Each instance allows only one connection attempt; a second call throws, with a
            // message that depends on whether the instance is Open or Closed.
            if (state != ConnectionState.New)
                throw new Exception(string.Format(MemoryTree.SplitSymbol(121457), SelectVector ? MemoryTree.SplitSymbol(121493) : MemoryTree.SplitSymbol(121480)));

            Uri uri = AspectEditor.RegisterIcon(wrapperCount, this.wrapperCount, addressAvailable: this.addressAvailable, lockDisposed: connectionKey, containerList: connectionId);
            WebSocket input = null;
            ArraySegment<byte> buffer;
            try
            {
                input = await addressAvailable(uri, cancellation.Token);
                buffer = new ArraySegment<byte>(new byte[125 * 1000]);

                WebSocketReceiveResult receive = await input.ReceiveAsync(buffer, cancellation.Token);
                // When the server closes during the handshake, a structured reason is parsed from
                // the close description if possible; otherwise UnknownFailure carries the close
                // status and description.
                if (receive.MessageType == WebSocketMessageType.Close)
                {
                    GroupStream error;
                    if ((error = GroupStream.SplitSymbol(receive.CloseStatusDescription)) != null)
                        throw new OutlineDesigner(error.Reason, error.Message);
                    throw new OutlineDesigner(MagHubShared.StreamConnectionResult.UnknownFailure, string.Format(MemoryTree.SplitSymbol(121512), receive.CloseStatus ?? WebSocketCloseStatus.Empty, receive.CloseStatusDescription ?? string.Empty));
                }
                // The handshake must be one complete binary frame of at least one byte; only that
                // first byte is read.
                if (receive.MessageType != WebSocketMessageType.Binary || receive.Count < 1 || !receive.EndOfMessage)
                    throw new Exception(MemoryTree.SplitSymbol(121563));

                MagHubShared.StreamConnectionResult result = (MagHubShared.StreamConnectionResult)buffer.Array[0];
                if (result != MagHubShared.StreamConnectionResult.Success)
                    throw new OutlineDesigner(result, string.Format(MemoryTree.SplitSymbol(121622), result));

                // Open is set only after every check has passed, so any earlier throw leaves the
                // state New and the finally block cleans up.
                state = ConnectionState.Open;
                socket = input;
                context = new OutlineContext(socket, FileManager.wrapperCount, cancellation);
                context.SplitSymbol += ListPane;
                context.LoadConnection += UnregisterBitmap;

                context.RegisterIcon();
            }
            finally
            {
                // After a failed attempt this disposes the raw socket and runs AddPciture, so
                // subscribers to LoadConnection are notified even when the connection never
                // opened.
                if (!SelectVector)
                {
                    input?.Dispose();
                    AddPciture();
                }
            }
        }

        /// <summary>
        /// Requires a successful DeleteAddin, because context is null until then.
        /// </summary>
        public void SelectPackage(ITargetBlock<object> wrapperCount) => context.jl.LinkTo(wrapperCount);

        /// <summary>
        /// Post returns immediately and its result is discarded here, whereas ClearStream returns a
        /// task that reports whether the item was accepted.
        /// </summary>
        public void CleanIcon(object wrapperCount) => context.addressAvailable.Post(wrapperCount);
        public Task<bool> ClearStream(object wrapperCount) => context.addressAvailable.SendAsync(wrapperCount);

        /// <summary>
        /// Safe to call more than once. Teardown disposes the context, then cancels the token, then
        /// disposes the socket, and LoadConnection is raised even if one of these throws.
        /// </summary>
        public void AddPciture()
        {
            if (state == ConnectionState.Closed)
                return;
            // Setting Closed before disposing the context means a close event raised during that
            // disposal re-enters here and returns at once.
            state = ConnectionState.Closed;
            try
            {
                context?.Dispose();
                cancellation.Cancel();
                socket?.Dispose();
            }
            finally
            {
                LoadConnection?.Invoke(this);
            }
        }

        void ListPane(Exception error) => SplitSymbol?.Invoke(error);

        void UnregisterBitmap() => AddPciture();
    }
}
