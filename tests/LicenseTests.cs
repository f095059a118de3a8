using System;
using System.IO;
using System.Threading.Tasks;
using LicenseServer;
using Newtonsoft.Json.Linq;
using Seldevel.Licensing;
using Xunit;

namespace IxdaRex.Tests
{
    public class LicenseTests : IDisposable
    {
        private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-license-" + Guid.NewGuid().ToString("N"));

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
            if (Directory.Exists(dataFolder))
                Directory.Delete(dataFolder, true);
        }

        [Fact]
        public void AFreshDataFolderRunsTheTrialWithItsDaysLeft()
        {
            ILicense license = NewService().GetCurrent();

            Assert.True(license.ActiveTrial);
            Assert.Equal(14, license.TrialDaysRemaining);
            Assert.Equal(EntitlementSource.Trial, license.Source);
            Assert.False(license.Entitled);
        }

        [Fact]
        public async Task AnyKeyIsRefusedWithTheServersRefusalAttached()
        {
            using (var server = new RefusingLicenseServer())
            {
                FileService.BackdoorEnabled = true;
                FileService.ReduceMethod = new JObject { ["desComNickname"] = server.Url };
                var service = NewService();

                ILicense result = await service.ValidateLicenseKey("abcd-efgh-ijkl-mnop", "user", null, null);

                Assert.Equal(1, server.Requests);
                Assert.NotNull(result.ExceptionBundle);
                Assert.NotEqual(EntitlementSource.Bundle, result.Source);
                Assert.False(result.Entitled);
                Assert.True(service.OfflineMode);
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
        public void AStoreClaimingALongerTrialEndsTheTrial()
        {
            NewService().SetEntitlementTimes(DateTime.UtcNow.AddDays(60), DateTime.UtcNow, DateTime.UtcNow);

            Assert.Equal(LicenseStatusMode.Free, NewService().EffectiveMode);
        }
    }
}
