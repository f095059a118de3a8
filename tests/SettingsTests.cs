using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Settings;
using Seldevel.ViewModel;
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
        /// A byte setting keeps its value when the settings are saved through the remote API.
        /// </summary>
        [Fact]
        public async Task AByteSettingKeepsItsValueThroughTheRemoteApi()
        {
            Directory.CreateDirectory(Path.Combine(dataFolder, "user-data"));
            var storage = new SettingStorage(Path.Combine(dataFolder, "user-data"), (name, required) => null);
            storage.EnsureDefaultSettingsCreated(LicenseStatusMode.Unknown);
            var server = storage.GetServerSettings();
            server.Configurations[0].Engine.TosDSCPHeaderByte = 46;
            storage.SaveServerSettings(server);
            using (var service = await EngineService.Start(dataFolder))
            {
                service.PingServer.SaveMetaSettings(MetaUI.MetaSettings.Deserialize(service.PingServer.GetSettingMetaUI(null).Settings));
            }

            Assert.Equal(46, new SettingStorage(Path.Combine(dataFolder, "user-data"), (name, required) => null).GetServerSettings().Configurations[0].Engine.TosDSCPHeaderByte);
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

        /// <summary>
        /// The configuration window's steps on its view model, made as the window makes it, with the
        /// running service: New, Clone of the first, Move Down of the first, the clone's packet type
        /// set to UDP as its Sentries page sets it, Remove of the first, OK. The engine keeps the
        /// default and its clone, and the trial's licence (Standard) shows the client only the first.
        /// </summary>
        [Fact]
        public async Task TheConfigurationWindowsStepsReachTheEngine()
        {
            // A profile of this test's own, so that the service runs a fresh trial.
            var profileFolder = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dataFolder, "profile"));
            try
            {
                using (var service = await EngineService.Start(dataFolder))
                {
                    var storage = new SettingStorage(Directory.CreateDirectory(Path.Combine(dataFolder, "client")).FullName, MethodQueue.ReadResourceFile);
                    var viewModel = new SettingsViewModel(() => service.Connection.License, service.PingServer, storage);
                    viewModel.Load();
                    string First() => viewModel.Settings["Configurations"].Children[0]["ID"].ValueStr;

                    viewModel.CreateNewConfig();
                    var clone = viewModel.SearchConfigForID("ServerSettings.Configurations", viewModel.CloneConfigID(First()));
                    viewModel.MoveConfigDown(First());
                    viewModel.Settings.GetSetting("Engine.PingTypeID", clone).SetValue(IconTable.GeneratorName);
                    viewModel.CurrentConfigMeta = clone;
                    viewModel.SetInitialPingType();
                    Assert.Equal(IconTable.GeneratorName, viewModel.GetPingType());
                    viewModel.RemoveConfigID(First());
                    viewModel.Save();

                    var engine = MetaUI.MetaSettings.Deserialize(service.PingServer.GetSettingMetaUI("settings").Settings)["Configurations"].Children;
                    Assert.Equal(new[] { "Default", "Default (copy)" }, engine.Select(c => c["Name"].ValueStr));
                    Assert.Equal(IconTable.GeneratorName, engine[1]["PingTypeID"].ValueStr);

                    var reopened = new SettingsViewModel(() => service.Connection.License, service.PingServer, storage);
                    reopened.Load();
                    Assert.Equal(new[] { "Default", "Default (copy)" }, reopened.Settings["ServerSettings.Configurations"].Children.Select(c => c["Name"].ValueStr));
                    Assert.Equal("Default", reopened.Settings["Configurations"].Children.Single()["Name"].ValueStr);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", profileFolder);
            }
        }

        /// <summary>
        /// The settings window with an engine that gave no settings: a client setting changed and
        /// saved is in client_settings.json.
        /// </summary>
        [Fact]
        public void AClientSettingIsStoredWhenTheEngineGaveNoSettings()
        {
            var storage = new SettingStorage(dataFolder, MethodQueue.ReadResourceFile);
            var viewModel = new SettingsViewModel(Stub<ILicense>.Create, Stub<IPingServer>.Create(), storage);
            viewModel.Load();
            viewModel.Settings["ClientSettings.General.TimeGraphHeight"].SetValue(90);
            viewModel.Save();

            Assert.Equal(90, new SettingStorage(dataFolder, MethodQueue.ReadResourceFile).GetClientSettings().General.TimeGraphHeight);
        }

        /// <summary>
        /// An options file whose stored value does not parse for its setting: the setting takes its
        /// default and the error is reported.
        /// </summary>
        [Fact]
        public void AStoredOptionThatDoesNotParseIsReported()
        {
            var options = Seldevel.Common.SerializableSettings.Deserialize<DriveEditor>(new System.Collections.Generic.Dictionary<string, string> { { "DebugMode", "yes" } }, out var errors);

            Assert.False(options.DebugMode);
            Assert.Single(errors);
        }

        /// <summary>
        /// Settings left at their defaults, given as text for a number or a flag, are not written.
        /// </summary>
        [Fact]
        public void SettingsAtTheirTextDefaultsAreNotWritten()
        {
            Assert.Equal("{}", new Seldevel.Settings.Server.WebServerSettings().Serialize());
        }

        /// <summary>
        /// Settings whose defaults were changed, one with a default for each platform, are not
        /// written while they hold the changed defaults.
        /// </summary>
        [Fact]
        public void SettingsAtTheirChangedDefaultsAreNotWritten()
        {
            var settings = new ChangedDefaults { Port = 8080, Retries = 3 };
            settings.ChangeDefaults();

            Assert.Equal("{}", settings.Serialize());
        }

        class ChangedDefaults : SettingsBase
        {
            [Setting(80)]
            public int Port { get; set; }

            [Setting(1)]
            [Setting(2, Seldevel.Common.ProductOS.Windows)]
            public int Retries { get; set; }

            public void ChangeDefaults()
            {
                UpdatePropDefault(nameof(Port), 8080);
                UpdatePropDefault(nameof(Retries), 3);
            }
        }

        /// <summary>
        /// A nullable number setting holding a value is written as that number and read back.
        /// </summary>
        [Fact]
        public void ANullableSettingKeepsItsValue()
        {
            var settings = new NullableSetting { Limit = 5 };

            Assert.Equal(5, SettingsBase.Deserialize<NullableSetting>(settings.Serialize()).Limit);
        }

        /// <summary>
        /// A nullable number setting with a default takes it, and is not written while it holds it.
        /// </summary>
        [Fact]
        public void ANullableSettingTakesItsDefault()
        {
            var settings = new NullableDefault();

            Assert.Equal(5, settings.Limit);
            Assert.Equal("{}", settings.Serialize());
        }

        class NullableSetting : SettingsBase
        {
            [Setting]
            public int? Limit { get; set; }
        }

        class NullableDefault : SettingsBase
        {
            [Setting(5)]
            public int? Limit { get; set; }
        }

        /// <summary>An interface whose every member returns null or zero.</summary>
        sealed class Stub<T> : System.Runtime.Remoting.Proxies.RealProxy
        {
            Stub() : base(typeof(T)) { }

            public static T Create() => (T)new Stub<T>().GetTransparentProxy();

            public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage message)
            {
                var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)message;
                var type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                return new System.Runtime.Remoting.Messaging.ReturnMessage(type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
