using System;
using System.Collections.Generic;
using System.IO;

namespace IxdaRex
{
    /// <summary>
    /// The licence service's settings in a data folder: the licensing settings file and the two
    /// encrypted trial stores, one in the data folder and one in the user's profile, so that
    /// another data folder does not start another trial.
    /// </summary>
    public class AssemblyAttribute
    {
        private readonly string settingsPath;
        private readonly List<ConfigList> entitlements;

        public AssemblyAttribute(string dataFolder)
        {
            settingsPath = Path.Combine(dataFolder, "licensing.txt");
            string key = "IxdaRex entitlement " + Program.ProductInfo.MachineId;
            entitlements = new List<ConfigList>
            {
                new ConfigList(Path.Combine(dataFolder, "entitlement.dat"), key),
                new ConfigList(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), ".ixdarex", "entitlement.dat"), key + " 2"),
            };
        }

        public IEnumerable<ConfigList> Entitlements => entitlements;

        public ControlTable LicensingSettings()
        {
            return File.Exists(settingsPath) ? ControlTable.SplitClient(File.ReadAllText(settingsPath)) : null;
        }

        public void UpdateLicensingSettings(ControlTable table)
        {
            if (table == null)
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(settingsPath));
            File.WriteAllText(settingsPath, table.LoadBitmap());
        }
    }
}
