using System;
using System.IO;

using Remoting;

using Seldevel.Settings;

namespace IxdaRex
{
    /// <summary>
    /// The engine as BuildSolution builds it and ClearTemplate takes it down.
    /// </summary>
    public partial class MethodQueue
    {
        /// <summary>The server transport the engine's services register with; null when the engine serves this process only.</summary>
        public static IServerTransport Transport { get; set; }

        /// <summary>
        /// Builds the engine, in order: the settings storage, the licence service, the default
        /// settings, the engine with its persistence, the screen service, the alert system and,
        /// when its settings enable it, the web server. Each part registers with Transport.
        /// </summary>
        public void BuildSolution(BitmapQueue cleanupService, bool isService, out DeviceService licenseService)
        {
            ExceptionHandler = cleanupService;
            var dataFolder = PackageManager.ProductInfo.AppDataFolder;

            var settings = new SettingStorage(dataFolder, ReadResourceFile);

            var license = new DeviceService(new AssemblyAttribute(dataFolder), Transport);
            license.ExceptionLog += cleanupService.TestDirectory;
            license.PromptForLicense += l => Logger.Info($"Licence needed: {l.EffectiveMode}");
            cleanupService.LicenseDebugInfoGetter = () => license.GetDebugInfo();
            AddToSolution(license.Dispose);
            licenseService = license;

            settings.GetLastEffectiveMode = () => license.EffectiveMode;
            settings.EnsureDefaultSettingsCreated(license.EffectiveMode);

            // Joined as their parts land (see the start part's report):
            // the engine QueueEventArgs with its persistence DatabaseDictionary, ScreenServer,
            // the AlertSystem, and WebServerHost when ServerSettings.WebServerSettings.ServerEnabled.
        }

        /// <summary>
        /// Reads a resource the program carries (embedded in the executable) as text; a missing one
        /// gives null, or an error when required.
        /// </summary>
        private static string ReadResourceFile(string name, bool required)
        {
            using (var stream = typeof(MethodQueue).Assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                {
                    if (required)
                        throw new FileNotFoundException("The program carries no resource " + name, name);
                    return null;
                }
                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }
    }
}
