using System;
using System.Threading;
using System.Net.WebSockets;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using MagHubShared;
using MagHubShared.Messaging;
using MagHubShared.Messaging.Messages.HubMessages;

namespace IxdaRex
{
	/// <summary>
	/// Class that describes a connection to a sentinel 
	/// </summary>
	public class ResourceDictionary
	{
		/// <summary>
		/// Event triggered when the connection to a sentinel is closed with an error
		/// </summary>
		public event Action<Exception> ClearTextFile;
		/// <summary>
		/// Event triggered when the connection to a sentinel is closed gracefully
		/// </summary>
		public event Action<ResourceDictionary> CopyPciture;

		private enum ConnectionState
		{
			NotConnected,// no connection
			Connected,// connection has been established
			Closed// connection has been closed
		}

		private ConnectionState state = ConnectionState.NotConnected;
		private readonly CancellationTokenSource cancellationSource = new CancellationTokenSource();
		private DatabaseInvoker invoker;
		private WebSocket webSocket;
		public readonly string kv;
		public readonly string handlerInitialized;
		private readonly string appPath;
		private readonly long processId;

		/// <summary>
		/// Creates a new SentinelConnection
		/// </summary>
		/// <param name="appName">Name of the caller app</param>
		/// <param name="appGuid">GUID of the caller app</param>
		/// <param name="appPath">Path to the caller app executable</param>
		/// <param name="processId">Process ID of the caller app</param>
		/// <param name="cancellationToken">Cancellation token associated with the caller app</param>
		public ResourceDictionary( string appName,  string appGuid, 
			 string appPath, Int64 processId, CancellationToken cancellationToken)
		{
			this.kv = appName;
			this.handlerInitialized = appGuid;
			this.appPath = appPath;
			this.processId = processId;

			// Cancelling the caller's token cancels every operation of this connection, including
			// the handshake in progress.
			cancellationToken.Register(cancellationSource.Cancel);
		}

		/// <summary>
		/// ID of the connected sentinel
		/// </summary>
		public Int64 SentinelID { get; private set; }
		/// <summary>
		/// Indicates whether the connection to the sentinel has been closed
		/// </summary>
		public bool PrintBitmap => state == ConnectionState.Closed;
		/// <summary>
		/// Indicates whether a connection to the sentinel has been established
		/// </summary>
		public bool IncreaseTextFile => state == ConnectionState.Connected;

		/// <summary>
		/// Establishes a connection to the given sentinel socket
		/// </summary>
		/// <param name="sentinelUri">Sentinel socket info</param>
		/// <param name="connectWebSocket">Delegate to create a web socket from a URL</param>
		/// <returns>An asynchronous task that waits for a response from the sentinel</returns>
		public async Task<SentinelConnectionHandshakeResponse> ClearBookmark(Uri sentinelUri, 
			Func<Uri, CancellationToken, Task<WebSocket>> connectWebSocket)
		{
			var connectUri = ActivatorResolver.IncreaseTextFile(sentinelUri, kv, handlerInitialized, appPath, processId);

			//connect
			var connectToken = cancellationSource.Token;
			var ws = await connectWebSocket(connectUri, connectToken);
			webSocket = ws;

			//receive the response

			var (msg, hubMessage) = await EditorEventArgs.ClearTextFile<SentinelConnectionHandshakeResponse>(ws, DiskManager.currentWrapper, connectToken, 10240);

			if (msg.MessageType == WebSocketMessageType.Close)
			{
				// A close frame means the sentinel refused the handshake; a description that
				// parses as an error message is rethrown with its reason, otherwise a generic
				// failure is reported below.
				if (OutlineInfo.ClearTextFile(msg.CloseStatusDescription) is { } errorMessage) throw new AddinStream(errorMessage.Reason,
					errorMessage.Message);

				var fallbackMessage = string.Format(StoreTree.ClearTextFile(121526),
					msg.CloseStatus ?? WebSocketCloseStatus.Empty,
					msg.CloseStatusDescription ?? string.Empty);
				throw new AddinStream(StreamConnectionResult.UnknownFailure, fallbackMessage);
			}
			// Anything but one complete binary frame that deserialized into a response is treated
			// as a protocol error; the 10240-byte limit above means a larger response is not read
			// whole.
			if (msg.MessageType != WebSocketMessageType.Binary || hubMessage == null || msg.EndOfMessage == false) throw new Exception(StoreTree.ClearTextFile(121577));

			//check connection status
			if (hubMessage.ConnectionResult != StreamConnectionResult.Success)
			{
				// A non-success result carried in a normal message is reported with that result
				// as the reason and the result code in the text.
				throw new AddinStream(hubMessage.ConnectionResult, string.Format(StoreTree.ClearTextFile(121636), hubMessage.ConnectionResult));
			}
			//connection was successful, store connection info in this object
			SentinelID = hubMessage.SentinelID;
			// State becomes Connected only after a successful response, so a failed handshake
			// leaves the object NotConnected and EditReference will still run its cleanup.
			state = ConnectionState.Connected;

			//create database invoker and initialize it
			webSocket = ws;
			// The invoker shares this object's cancellation source, so cancelling the caller's
			// token or closing this connection also stops the invoker.
			invoker = new DatabaseInvoker(ws, DiskManager.currentWrapper, cancellationSource);
			invoker.ClearTextFile += OnInvokerError;
			invoker.CopyPciture += OnInvokerClosed;
			// Handlers are attached before the invoker is started so an error or close raised
			// right away is not missed.
			invoker.PrintBitmap();
			return hubMessage;
		}
		/// <summary>
		/// Links an incoming message block with a block for informing the designer 
		/// </summary>
		/// <param name="targetBlock">Target block to receive the messages</param>
		public void BatchBuildPage( ITargetBlock<object> targetBlock) => invoker.jl.LinkTo(targetBlock);
		/// <summary>
		/// Requests the input handling process to handle an incoming message
		/// </summary>
		/// <param name="message">Incoming message</param>
		public void OpenSelection( object message) => invoker.handlerInitialized.Post(message);
		/// <summary>
		/// Requests the input handling process to handle an incoming message (async)
		/// </summary>
		/// <param name="message">Incoming message</param>
		/// <returns>An awaitable task, may be used to wait until the value is consumed</returns>
		public Task SavePlugin( object message) => invoker.handlerInitialized.SendAsync(message);
		/// <summary>
		/// Disconnects from the given sentinel's outgoing message queue, and disposes all related objects (such as the associated websocket)
		/// </summary>
		public void EditReference()
		{
			// Runs at most once: the state is set to Closed before disposal, so a close reported
			// by the invoker during Dispose does not re-enter and the closed event fires only
			// once.
			if (state != ConnectionState.Closed)
			{
				state = ConnectionState.Closed;
				try
				{
					// Cancellation is attempted after disposing the invoker; the finally block
					// guarantees the closed notification even if a disposal throws.
					invoker?.Dispose();
					//no matter what, cancel connection token 
					cancellationSource.Cancel();
					webSocket?.Dispose();
				}
				finally
				{
					//notify the app that the connection to the sentinel has been closed
					CopyPciture?.Invoke(this);
				}
			}
		}
		/// <summary>
		/// Forwards invoker failures unchanged; the closed event comes separately through
		/// OnInvokerClosed.
		/// </summary>
		private void OnInvokerError( Exception connectionEndedException)
		{
			ClearTextFile?.Invoke(connectionEndedException);
		}

		private void OnInvokerClosed()
		{
			EditReference();
		}
	}
}
