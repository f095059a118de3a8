// Stand-in for SystemClientWebSocket of the managed WebSocket client package, which no registry
// serves. The program falls back to it where the platform has no ClientWebSocket of its own; here
// it hands on to the framework's ClientWebSocket, which Mono provides.
using System.Threading;
using System.Threading.Tasks;

namespace System.Net.WebSockets
{
    public static class SystemClientWebSocket
    {
        /// <summary>
        /// A new client socket, not yet connected.
        /// </summary>
        public static WebSocket CreateClientWebSocket()
        {
            return new ClientWebSocket();
        }

        /// <summary>
        /// Connects a socket that CreateClientWebSocket (or new ClientWebSocket()) made.
        /// </summary>
        public static Task ConnectAsync(WebSocket clientWebSocket, Uri uri, CancellationToken cancellationToken)
        {
            return ((ClientWebSocket)clientWebSocket).ConnectAsync(uri, cancellationToken);
        }
    }
}
