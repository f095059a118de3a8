using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using LicenseServer;
using Newtonsoft.Json.Linq;
using Remoting;
using Seldevel.Licensing;
using Seldevel.Settings;
using Xunit;

namespace IxdaRex.Tests
{
    public class LicenseTests : IDisposable
    {
        private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-license-" + Guid.NewGuid().ToString("N"));
        private readonly string profileFolder = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public LicenseTests()
        {
            // The trial store in the user's profile goes to this test's folder too.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dataFolder, "profile"));
        }

        private DeviceService NewService()
        {
            var service = new DeviceService(new AssemblyAttribute(dataFolder));
            service.ExceptionLog += ex => { };
            service.PromptForLicense += license => { };
            return service;
        }

        public void Dispose()
        {
            FileService.BackdoorEnabled = false;
            FileService.ReduceMethod = new JObject();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", profileFolder);
            if (Directory.Exists(dataFolder))
                Directory.Delete(dataFolder, true);
        }

        /// <summary>
        /// The licence service behind a transport on 127.0.0.1, and its client proxy.
        /// </summary>
        private ControlManager Connect(out BasicTcpServer server, out BasicTcpClient client)
        {
            RemoteHelper.Init(ConstructType.Server);
            RemoteHelper.Init(ConstructType.Client);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = new BasicTcpServer(new APIInfo("test", 1, 1), "test");
            server.Start(port);
            var service = new DeviceService(new AssemblyAttribute(dataFolder), server);
            service.ExceptionLog += ex => { };
            service.PromptForLicense += license => { };
            client = new BasicTcpClient(new APIInfo("test", 1, 1));
            client.Connect("127.0.0.1", port).Wait(TimeSpan.FromSeconds(10));
            return new ControlManager("3a7ea744-582c-4695-a26d-e1949a1a52b0", client);
        }

        [Fact]
        public void AFreshDataFolderRunsTheTrialWithItsDaysLeft()
        {
            ILicense license = Connect(out var server, out var client).GetCurrent();
            client.Dispose();
            server.Dispose();

            Assert.True(license.ActiveTrial);
            Assert.Equal(14, license.TrialDaysRemaining);
            Assert.Equal(EntitlementSource.Trial, license.Source);
            Assert.False(license.Entitled);
        }

        [Fact]
        public async Task AnyKeyIsRefusedWithTheServersRefusalAttached()
        {
            using (var licenseServer = new RefusingLicenseServer())
            {
                FileService.BackdoorEnabled = true;
                FileService.ReduceMethod = new JObject { ["desComNickname"] = licenseServer.Url };
                var proxy = Connect(out var server, out var client);

                ILicense result = await proxy.ValidateLicenseKey("abcd-efgh-ijkl-mnop", "user", null, null);
                client.Dispose();
                server.Dispose();

                Assert.Equal(1, licenseServer.Requests);
                Assert.Contains(result.DebugInfo, line => line.Contains("403"));
                Assert.NotEqual(EntitlementSource.Bundle, result.Source);
                Assert.False(result.Entitled);
            }
        }

        [Fact]
        public async Task AMalformedKeyIsRefusedWithoutAskingTheServer()
        {
            ILicense result = await NewService().ValidateLicenseKey("not-a-key", "user", null, null);

            Assert.Equal(InvalidReason.InvalidKeyString, result.InvalidReason);
            Assert.Null(result.ExceptionBundle);
        }

        [Fact]
        public void TheTrialCannotSwitchBeyondItsEntitlement()
        {
            var service = NewService();

            ILicense license = service.ChangeEffectiveMode(LicenseStatusMode.Professional);

            Assert.Equal(LicenseStatusMode.Standard, license.EffectiveMode);
            Assert.Equal(LicenseStatusMode.Standard, service.EffectiveMode);
        }

        [Fact]
        public void AnEndedTrialRunsInFreeModeOnTheNextStart()
        {
            NewService().SetEntitlementTimes(DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddDays(-15), DateTime.UtcNow.AddDays(-1));

            var service = NewService();

            Assert.True(service.GetCurrent().TrialExpired);
            Assert.Equal(LicenseStatusMode.Free, service.EffectiveMode);
        }

        [Fact]
        public void AnotherDataFolderDoesNotStartAnotherTrial()
        {
            NewService().SetEntitlementTimes(DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddDays(-15), DateTime.UtcNow.AddDays(-1));

            var service = new DeviceService(new AssemblyAttribute(Path.Combine(dataFolder, "other")));

            Assert.Equal(LicenseStatusMode.Free, service.EffectiveMode);
        }

        [Fact]
        public void AStoreClaimingALongerTrialEndsTheTrial()
        {
            NewService().SetEntitlementTimes(DateTime.UtcNow.AddDays(60), DateTime.UtcNow, DateTime.UtcNow);

            Assert.Equal(LicenseStatusMode.Free, NewService().EffectiveMode);
        }

        [Fact]
        public void AfterTheTrialTheServerSettingsHoldOneConfiguration()
        {
            NewService().SetEntitlementTimes(DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddDays(-15), DateTime.UtcNow.AddDays(-1));
            var service = NewService();
            var settings = new SettingStorage(dataFolder, (name, required) => null);
            settings.GetServerSettings().Configurations.Add(settings.CreateServerConfiguration());
            settings.GetServerSettings().Configurations.Add(settings.CreateServerConfiguration());

            settings.EnsureDefaultSettingsCreated(service.EffectiveMode);

            Assert.Single(settings.GetServerSettings().Configurations);
        }
    }
}
