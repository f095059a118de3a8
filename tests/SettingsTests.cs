using System;
using System.IO;
using Seldevel.Licensing;
using Seldevel.Settings;
using Xunit;

namespace IxdaRex.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-settings-" + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            Directory.CreateDirectory(dataFolder);
        }

        public void Dispose()
        {
            Directory.Delete(dataFolder, true);
        }

        [Fact]
        public void AChangedServerSettingIsReadBackAfterARestart()
        {
            var settings = new SettingStorage(dataFolder, (name, required) => null);
            settings.EnsureDefaultSettingsCreated(LicenseStatusMode.Unknown);
            var server = settings.GetServerSettings();
            server.WebServerSettings.Port = 8123;
            server.Configurations[0].Engine.TraceInterval = TimeSpan.FromSeconds(10);
            settings.SaveServerSettings(server);

            var reloaded = new SettingStorage(dataFolder, (name, required) => null).GetServerSettings();

            Assert.Equal(8123, reloaded.WebServerSettings.Port);
            Assert.Equal(TimeSpan.FromSeconds(10), reloaded.Configurations[0].Engine.TraceInterval);
        }
    }
}
