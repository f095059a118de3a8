using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using IxdaRex;
using Remoting;
using Seldevel.Controller;
using Seldevel.Model;
using Xunit;

namespace IxdaRex.Tests
{
    public class RemotingTests : IDisposable
    {
        public class EchoService : RemotableService
        {
            public EchoService(IServerTransport transport) : base(transport, "echo", false)
            {
            }

            public event Action<IHostHasAlertChangedArgs> Raised;

            public ProgressInfo Progress;

            public IProgressInfo StartProgress()
            {
                return Progress = new ProgressInfo(Transport);
            }

            public string Echo(string text, int times)
            {
                Raised?.Invoke(new HostHasAlertChangedArgs { HostID = times, HasAlert = true });
                return string.Concat(System.Linq.Enumerable.Repeat(text, times));
            }
        }

        public class EchoProxy : Remotable
        {
            public EchoProxy(IClientTransport transport) : base("echo", transport)
            {
            }

            public event Action<IHostHasAlertChangedArgs> Raised
            {
                add { SubscribeEvent(value, nameof(Raised)); }
                remove { UnsubscribeEvent(value, nameof(Raised)); }
            }

            public string Echo(string text, int times)
            {
                return IncreaseActivity<string>(GetMemberName(nameof(Echo)), text, times);
            }

            public IProgressInfo StartProgress()
            {
                return IncreaseActivity<IProgressInfo>(GetMemberName(nameof(StartProgress)));
            }

            public void NotThere()
            {
                IncreaseActivity(GetMemberName(nameof(NotThere)));
            }
        }

        readonly BasicTcpServer server;
        readonly int port;
        readonly BasicTcpClient client;
        readonly EchoService service;
        readonly EchoProxy proxy;

        public RemotingTests()
        {
            RemoteHelper.Init(ConstructType.Server);
            RemoteHelper.Init(ConstructType.Client);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            server = new BasicTcpServer(new APIInfo("test", 1, 1), "test");
            server.Start(port);
            service = new EchoService(server);
            client = Connect();
            proxy = new EchoProxy(client);
        }

        BasicTcpClient Connect()
        {
            var transport = new BasicTcpClient(new APIInfo("test", 1, 1));
            transport.Connect("127.0.0.1", port).Wait(TimeSpan.FromSeconds(10));
            return transport;
        }

        public void Dispose()
        {
            client.Dispose();
            server.Dispose();
        }

        [Fact]
        public void CallReturnsResultAndDeliversServerEvent()
        {
            var raised = new ManualResetEventSlim();
            IHostHasAlertChangedArgs received = null;
            proxy.Raised += args => { received = args; raised.Set(); };

            Assert.Equal("abab", proxy.Echo("ab", 2));
            // The subscription travels on its own and may reach the service after the first call.
            for (int i = 0; i < 50 && !raised.Wait(100); i++)
                proxy.Echo("ab", 1);
            Assert.True(raised.IsSet);
            Assert.True(received.HasAlert);
        }

        [Fact]
        public void ServiceReturnedAsValueArrivesAsItsProxyWithItsEvents()
        {
            var progress = proxy.StartProgress();
            Assert.IsType<ProgressInfoProxy>(progress);

            var raised = new ManualResetEventSlim();
            float percent = 0;
            progress.ProgressChanged += args => { percent = args.ProgressPercent; raised.Set(); };
            for (int i = 0; i < 50 && !raised.Wait(100); i++)
                service.Progress.UpdateProgress(40);
            Assert.Equal(40, percent);
        }

        [Fact]
        public void ClientGetsTheServiceLicenceThroughControlManager()
        {
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            var service = new DeviceService(new AssemblyAttribute(folder), server);
            // A client learns the singleton services when it connects.
            using (var transport = Connect())
            {
                var licence = new ControlManager("3a7ea744-582c-4695-a26d-e1949a1a52b0", transport).GetCurrent();

                Assert.IsType<Seldevel.Licensing.RemoteLicense>(licence);
                Assert.Equal(service.GetCurrent().EffectiveMode, licence.EffectiveMode);
            }
        }

        /// <summary>
        /// A second connection in the client process, made once the first is warm (as a reconnect
        /// after a restart is), gets its answers, and so does the first.
        /// </summary>
        [Fact]
        public async System.Threading.Tasks.Task TwoServerConnectionsInOneProcessEachGetTheirAnswers()
        {
            using (var service = await EngineService.Start())
            using (var second = await ServerConnection.Connect("127.0.0.1", 9636))
            {
                Assert.Equal(service.PingServer.GetDefaultConfigID(), second.PingServer.GetDefaultConfigID());
                Assert.False(string.IsNullOrEmpty(service.PingServer.GetDefaultConfigID()));
            }
        }

        /// <summary>
        /// A client whose interface versions the server can't serve gets the refusal from Connect,
        /// and its connection is closed: the server sees it go.
        /// </summary>
        [Fact]
        public void RefusedHandshakeClosesTheClientsConnection()
        {
            var gone = new ManualResetEventSlim();
            server.ClientDisconnectedEvent += c => gone.Set();
            using (var refused = new BasicTcpClient(new APIInfo("test", 2, 2)))
            {
                var connect = refused.Connect("127.0.0.1", port);
                Assert.ThrowsAny<Exception>(() => connect.Wait(TimeSpan.FromSeconds(10)));
                Assert.True(gone.Wait(TimeSpan.FromSeconds(10)), "the refused client's connection stays open");
            }
        }

        [Fact]
        public void CallTheServiceCannotServeComesBackAsErrorAndLinkStays()
        {
            Assert.Throws<RemoteException>(() => proxy.NotThere());
            Assert.True(client.IsConnected);
            Assert.Equal("x", proxy.Echo("x", 1));
        }
    }
}
