using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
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

        /// <summary>
        /// A server setting changed through the remote API of the running service, as the settings
        /// screen does (GetSettingMetaUI, SaveMetaSettings), is in server_settings.json after the
        /// service restarted.
        /// </summary>
        [Fact]
        public async Task ASettingChangedThroughTheRemoteApiIsInTheFileAfterARestart()
        {
            using (var service = await EngineService.Start(dataFolder))
            {
                var settings = MetaUI.MetaSettings.Deserialize(service.PingServer.GetSettingMetaUI(null).Settings);
                settings["WebServerSettings.Port"].Value = 8123;
                service.PingServer.SaveMetaSettings(settings);
            }
            using (await EngineService.Start(dataFolder))
            {
            }

            Assert.Equal(8123, new SettingStorage(Path.Combine(dataFolder, "user-data"), (name, required) => null).GetServerSettings().WebServerSettings.Port);
        }

        /// <summary>
        /// The settings screen's layout from the running service: the program's settings.reference.json,
        /// whose traits find the engine's settings sent with it.
        /// </summary>
        [Fact]
        public async Task TheSettingsLayoutComesWithItsSettings()
        {
            using (var service = await EngineService.Start(dataFolder))
            {
                var meta = service.PingServer.GetSettingMetaUI("settings");
                var traits = Newtonsoft.Json.JsonConvert.DeserializeObject<MetaUI.TraitTree>(meta.Traits);
                var settings = MetaUI.MetaSettings.Deserialize(meta.Settings);

                Assert.NotEmpty(traits.Root.Children);
                Assert.All(traits.Root.Children, trait => Assert.NotNull(settings.GetSetting(trait.SettingPath)));
                Assert.NotNull(traits.Root.GetBySetting(settings["WebServerSettings"].Path));
            }
        }
    }
}
