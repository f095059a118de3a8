namespace Seldevel.Controller
{
	using IxdaRex;
	using Remoting;
	using Seldevel.ExceptionManagement;
	using Seldevel.Licensing;
	using System;
	using System.Threading.Tasks;

	/// <summary>
	/// A UI's link to the engine: the client transport and the proxies of the engine's services.
	/// An engine-hosted caller (the web interface) makes one around the engine's own objects.
	/// </summary>
	public partial class ServerConnection : IDisposable
	{
		public ServerConnection(IPingServer pingServer, ILicenseService licenseService)
		{
			PingServer = pingServer;
			LicenseService = licenseService;
		}

		ServerConnection(IClientTransport transport)
			: this(new FileTable(ImageStream.ReduceMethod(78042), transport),
				new ControlManager("3a7ea744-582c-4695-a26d-e1949a1a52b0", transport))
		{
			Transport = transport;
			BoundaryExceptionService = new NetworkStack(DeviceEditor.ServiceName, transport);
			ScreenService = new global::ScreenService.ScreenServiceProxy(global::ScreenService.PageState.serverServiceName, transport);
		}

		/// <summary>
		/// Connects to the engine at host:port and builds the proxies of its services.
		/// </summary>
		public static async Task<ServerConnection> Connect(string host, int port)
		{
			if (ContractHelper.Instance == null || !ContractHelper.Instance.Helpers.ContainsKey(ConstructType.Client))
				RemoteHelper.Init(ConstructType.Client);

			var transport = new BasicTcpClient(new APIInfo("IxdaRex5", 1, 1));
			try
			{
				await transport.Connect(host, port);
			}
			catch
			{
				transport.Dispose();
				throw;
			}
			// The transport ends Connect on its reading thread; the caller goes on elsewhere, so a
			// call it makes at once does not block the thread that must read the reply.
			await Task.Yield();
			return new ServerConnection(transport);
		}

		public IClientTransport Transport { get; private set; }

		public IPingServer PingServer { get; private set; }

		public ILicenseService LicenseService { get; private set; }

		public IBoundaryExceptionService BoundaryExceptionService { get; private set; }

		/// <summary>The engine's screens (scripted pages), or their proxy on a connection with a transport.</summary>
		public ScreenService.IScreenService ScreenService { get; set; }

		/// <summary>The engine's alert system, or its proxy on a connection with a transport.</summary>
		public Seldevel.Alerts.IAlertSystem AlertSystem { get; set; }

		public ILicense License
		{
			get { return LicenseService.GetCurrent(); }
		}

		public void Dispose()
		{
			// Only a connection that made its own transport owns the proxies.
			if (Transport == null)
				return;
			((Remotable)PingServer).Dispose();
			((Remotable)LicenseService).Dispose();
			((Remotable)BoundaryExceptionService).Dispose();
			(AlertSystem as Remotable)?.Dispose();
			(ScreenService as Remotable)?.Dispose();
			Transport.Dispose();
		}
	}
}
