/*
 * Declares the storage contract for client and server settings, client layouts, metadata, server
 * configurations and alert settings.
 */
using ProtoBuf;

namespace Seldevel.Settings
{
    public interface ISettingStorage
    {
        Seldevel.Settings.ClientSettings GetClientSettings();
        void SaveClientSettings(Seldevel.Settings.ClientSettings settings);
        /// <summary>
        /// The layout lookup takes a license status mode as its key.
        /// </summary>
        Seldevel.Settings.LayoutInfo GetClientLayout(Seldevel.Licensing.LicenseStatusMode mode);
        void SaveServerSettings(Seldevel.Settings.ServerSettings settings);
        Seldevel.Settings.ServerSettings GetServerSettings();
        /// <summary>
        /// The server meta lookup is keyed by a UI type, while the general one is keyed by a
        /// resource.
        /// </summary>
        Seldevel.Settings.IMetaStuff GetServerMetaStuff(string metaUIType);
        Seldevel.Settings.IMetaStuff GetMetaStuff(string resource);
        Seldevel.Settings.ServerConfiguration GetServerConfiguration(string ID);
        Seldevel.Settings.ServerConfiguration CreateServerConfiguration();
        /// <summary>
        /// Configurations come back typed as the base interface, while the lookup by ID returns the
        /// concrete type.
        /// </summary>
        Seldevel.Settings.IBaseConfiguration[] GetServerConfigurations();
        string GetAlertSettings();
    }
}
