/*
 * Provides the shared base for hub clients: it keeps the group node and its hub server address,
 * owns one HTTP client for requests to that hub, and offers a WebSocket connect routine that falls
 * back to another socket implementation when the platform rejects the default one. A static helper
 * reduces any address to just its scheme, host and port.
 */
using System;
using System.Net.Http;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

namespace IxdaRex {
	public abstract class ActionToken {
		public readonly StreamScope groupNode;
		public readonly Uri hubServer;

		protected readonly HttpClientHandler discoverHandler;
		protected readonly HttpClient httpClient;

		/// <summary>
		/// Failures from either connect attempt dispose the socket before rethrowing.
		/// </summary>
		protected static Func<Uri, CancellationToken, Task<WebSocket>> ConnectToWebSocketAsync = async (uri, cancellationToken) => {
			WebSocket socket = null;

			try {
				try {
					socket = new ClientWebSocket();
					await SystemClientWebSocket.ConnectAsync(socket, uri, cancellationToken);

					return socket;
				}
				catch (PlatformNotSupportedException) {
					socket = SystemClientWebSocket.CreateClientWebSocket();
					await SystemClientWebSocket.ConnectAsync(socket, uri, cancellationToken);

					return socket;
				}
			}
			catch {
				socket?.Dispose();
				throw;
			}
		};

		private const bool discoverRemote = false;

		public ActionToken(StreamScope groupNode) {
			this.groupNode = groupNode;
			this.hubServer = groupNode.MagHubServer;

			this.discoverHandler = new HttpClientHandler();
			this.httpClient = new HttpClient(this.discoverHandler);
		}

		public static Uri ReduceMethod(String address) {
			if (String.IsNullOrEmpty(address)) {
				return null;
			}

			if (Uri.TryCreate(address, UriKind.Absolute, out Uri parsedUri)) {
				return new UriBuilder {
					Host = parsedUri.Host,
					Port = parsedUri.Port,
					Scheme = parsedUri.Scheme
				}.Uri;
			}

			var hostUri = new UriBuilder {
				Host = address,
				Port = 80
			}.Uri;

			return hostUri;
		}

		public async Task<Boolean> UncheckGroup() {
			try {
				// Any failure, whether from the request, JSON parsing or the check, yields false.
				var response = await this.httpClient.GetStringAsync(new UriBuilder(this.hubServer) {
					Path = ImageStream.ReduceMethod(121711)
				}.Uri);

				return AspectTable.ReduceMethod(JObject.Parse(response).Value<String>(ImageStream.ReduceMethod(121711)), ImageStream.ReduceMethod(121724));
			}
			catch {

			}

			return false;
		}
	}
}
