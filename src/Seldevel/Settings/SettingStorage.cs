/*
 * Loads, caches and writes the client and server settings JSON files in one directory, and builds
 * meta UI payloads from resource files read through the supplied delegate. The constructor reads
 * both files at once. EnsureDefaultSettingsCreated must then run after the license mode is known:
 * it fixes the default server configuration at index 0 and, in Free mode, swaps in a
 * single-configuration server settings object and switches SaveServerSettings to merging only a
 * few fields into the file. GetServerSettings and GetClientSettings return the cached objects
 * themselves, so callers that mutate them and then save write those edits. MagHub client settings
 * live in a third file behind their own lock and cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Settings.Server;
using MetaUI;

namespace Seldevel.Settings {
	/// <summary>
	/// Result of the layout builders; Traits holds the serialized trait tree JSON.
	/// </summary>
	public class LayoutInfo {
		public string Traits;
		public string Template;
	}


	public class SettingStorage {
		public event Action<ServerConfiguration> ServerConfigurationCreated;

		public const string CLIENT_SETTINGS_FILE = "client_settings.json";
		public const string SERVER_SETTINGS_FILE = "server_settings.json";

		public static DateTime betaEndTime = new DateTime (2017, 8, 27, 23, 59, 59);
		/// <summary>
		/// Evaluated once against the local clock when the type is initialized and not recomputed
		/// here; UseMagHubConfigUrl throws while it is true.
		/// </summary>
		public static bool betaEnded = DateTime.Now > betaEndTime;

		/// <summary>
		/// Read by SaveServerSettings to choose its branch; it answers Unknown until
		/// EnsureDefaultSettingsCreated replaces it for Free, so before that every save writes the
		/// full settings.
		/// </summary>
		public Func<LicenseStatusMode> GetLastEffectiveMode = () => LicenseStatusMode.Unknown;

		private ClientSettings _clientSettings;
		private ServerSettings _serverSettings;

		public string SettingsFileClientPath {
			get{ return Path.Combine( _settingsDirectory, CLIENT_SETTINGS_FILE); }
		}
		public string SettingsFileServerPath {
			get{ return Path.Combine( _settingsDirectory, SERVER_SETTINGS_FILE); }
		}

		private readonly string _settingsDirectory;
		private ReadResourceFileDelegate GetResourceFile;

		/// <summary>
		/// Reads both settings files immediately; a missing or unreadable file yields a fresh
		/// default instance rather than an exception.
		/// </summary>
		public SettingStorage(string settingsDirectory, ReadResourceFileDelegate readResourceFile){
			_settingsDirectory = settingsDirectory;
			GetResourceFile = readResourceFile;
			LoadFromDisk();
		}

		// called by App after our license status is loaded. Mode is presumed to be
		// the effective mode.
		public void EnsureDefaultSettingsCreated(LicenseStatusMode effectiveMode) {
			// A fresh GUID cannot match any stored configuration, so it always leads to the
			// creation branch below, which saves it.
			if (string.IsNullOrEmpty (_serverSettings.DefaultConfigID)) {
				_serverSettings.DefaultConfigID = Guid.NewGuid ().ToString ();
			}

			var newServerConfig = _serverSettings.Configurations.FirstOrDefault (c => c.ID == _serverSettings.DefaultConfigID);
			if (newServerConfig != null) {
				// Keeps the default configuration first, because SaveServerSettings's Free branch
				// and GetServerConfiguration's fallback both take entry 0. Example: list [B, A]
				// with default A becomes [A, B] and is saved.
				if (_serverSettings.Configurations.IndexOf (newServerConfig) != 0) {
					var removed = _serverSettings.Configurations.Remove (newServerConfig);
					_serverSettings.Configurations.Insert (0, newServerConfig);
					SaveServerSettings (_serverSettings);
				}
			} else {
				newServerConfig = new ServerConfiguration(){ 
					Name = "Default", 
					ID = _serverSettings.DefaultConfigID
				};
				// Subscribers see the new configuration before it is inserted and saved, so
				// changes they make to it are persisted.
				if (ServerConfigurationCreated != null) {
					ServerConfigurationCreated (newServerConfig);
				}
				_serverSettings.Configurations.Insert (0, newServerConfig);
				SaveServerSettings (_serverSettings);
			}

			// From here SaveServerSettings takes its restricted branch. The cache is rebuilt with
			// only four fields carried over and a single configuration copied from the default's
			// Shared, ID and Name; every other configuration and field gets constructor defaults.
			// The event fires again for the copy, and this rebuild stays in memory until a later
			// save.
			if (effectiveMode == LicenseStatusMode.Free) {
				GetLastEffectiveMode = () => LicenseStatusMode.Free;

				// rewrite the server settings by filtering their Configurations
				// list. Free version only supports one configured plot.
				var oldServerSettings = _serverSettings;
				_serverSettings = new ServerSettings () {
					LastSquadGuid = oldServerSettings.LastSquadGuid,
					DefaultConfigID = oldServerSettings.DefaultConfigID,
					CloudServerSettings = oldServerSettings.CloudServerSettings,
					SentinelSquadGuid = oldServerSettings.SentinelSquadGuid
				};
				var freePlotLayout = new ServerConfiguration () {
					Shared = newServerConfig.Shared,
					ID = newServerConfig.ID,
					Name = newServerConfig.Name
				};

				if (ServerConfigurationCreated != null) {
					ServerConfigurationCreated (freePlotLayout);
				}
				_serverSettings.Configurations.Add (freePlotLayout);
			}
		}

		/// <summary>
		/// Returns a configuration with a fresh ID without adding it to the settings, so callers
		/// must add and save it. The event is copied to a local first so a handler removed between
		/// the null check and the call cannot cause a null invocation.
		/// </summary>
		public ServerConfiguration CreateServerConfiguration(){
			var config = new ServerConfiguration () { 
				Name = "Default",
				ID = Guid.NewGuid ().ToString ()
			};

			var func = ServerConfigurationCreated;
			if (func != null) {
				func (config);
			}
			return config;
		}

		public ClientConfiguration GetDefaultClientConfiguration(){
			return _clientSettings.GetDefaultConfiguration ();
		}
		public ClientConfiguration GetClientConfiguration(string configID){
			return _clientSettings.GetConfiguration (configID);
		}

		/// <summary>
		/// Loads the tree from the JSON reference resource and appends the matching script resource
		/// only when it has content.
		/// </summary>
		private TraitTree FetchReference(string reference) {
			var mainJsCode = GetResourceFile ($"{reference}.reference.{GeneratedAssemblyResolver.JAVASCRIPT_EXTENSION}", false);
			var refTree = ReferenceHelper.LoadTree(
				GetResourceFile ($"{reference}.reference.{GeneratedAssemblyResolver.JSON_EXTENSION}", true));
			if (!string.IsNullOrEmpty(mainJsCode)) {
				refTree.Javascripts.Add(mainJsCode);
			}
			return refTree;
		}

		/// <summary>
		/// Returns both files' raw text joined by a separator line, or null if either file cannot
		/// be read.
		/// </summary>
		public string GetPersistedSettingsDump() {
			try{
				var clientSettings = System.IO.File.ReadAllText(SettingsFileClientPath);
				var serverSettings = System.IO.File.ReadAllText(SettingsFileServerPath);
				return $"{clientSettings}\r\nServer settings file contents:\r\n{serverSettings}";
			}catch(Exception){
				return null;
			}
		}

		// NOTE: call this when we need to reload settings from disk!
		public void Reload() {
			LoadFromDisk();
		}

		/// <summary>
		/// The cache takes the given object itself, so later mutations by the caller show up in
		/// GetClientSettings.
		/// </summary>
		public void SaveClientSettings (ClientSettings settings) {
			_clientSettings = settings;
			SaveSettings (SettingsFileClientPath, settings);
		}

		public void SaveServerSettings (ServerSettings settings) {
			// Outside Free mode the argument becomes the cache and is written whole.
			if (GetLastEffectiveMode () != LicenseStatusMode.Free) {
				_serverSettings = settings;
				SaveSettings (SettingsFileServerPath, settings);
				return;
			}

			// We saw at EnsureDefaultSettings that this isn't a registered license,
			// so the UI shouldn't be sending server settings changes at all. But just
			// in case, let's handle this scenario gracefully by limiting changes to what
			// we can successfully apply. Simply don't save the part that's likely to break us.

			var originalSettings = this.LoadSettings<ServerSettings> (SettingsFileServerPath);
			// Free mode: starting from the file on disk, only the first configuration's Shared
			// flag, CloudServerSettings and SentinelSquadGuid come from the argument, and only
			// when both lists are non-empty; otherwise the file's content is written back
			// unchanged. The cache is not replaced. Example: saving three configurations keeps the
			// file's own list and copies just the first one's Shared value.
			if (originalSettings.Configurations.Count > 0) {
				if (settings.Configurations.Count > 0) {
					originalSettings.Configurations [0].Shared = settings.Configurations [0].Shared;
					originalSettings.CloudServerSettings = settings.CloudServerSettings;
					originalSettings.SentinelSquadGuid = settings.SentinelSquadGuid;
				}
			}
			SaveSettings (SettingsFileServerPath, originalSettings);
		}

		public ClientSettings GetClientSettings(){
			return _clientSettings;
		}
		/// <summary>
		/// Looks up configID, or DefaultConfigID when it is null. An unknown non-empty ID retries
		/// with no argument, which falls back to the first configuration when the default is
		/// missing too; an empty string goes straight to the first. Example: IDs [X, Y], default Z,
		/// request Q: Q fails, Z fails, X is returned. Null comes back only for an empty list.
		/// </summary>
		public ServerConfiguration GetServerConfiguration(string configID = null){
			var ret = _serverSettings.Configurations.FirstOrDefault (c => c.ID == (configID ?? _serverSettings.DefaultConfigID));
			if (ret == null) {
				if (string.IsNullOrEmpty (configID)) {
					ret = _serverSettings.Configurations.FirstOrDefault ();
				} else {
					return GetServerConfiguration ();
				}
			}
			return ret;
		}
		public ServerSettings GetServerSettings(){
			return _serverSettings;
		}

		/// <summary>
		/// Builds from the Client reference resource and drops every script before serializing, so
		/// Traits carries only the tree.
		/// </summary>
		public LayoutInfo GetClientLayout(LicenseStatusMode mode) {
			var layout = new LayoutInfo ();
			var reference = "Client";
			var refTree = FetchReference(reference);

			// hack to remove client Main.js referenced via Client.reference.json
			// which was needed for EXE deployment, but not for clients.
			refTree.Javascripts.Clear ();
			layout.Traits = refTree.Serialize ();

			return layout;
		}

		/// <summary>
		/// Unlike FetchReference, references are merged into the tree and no scripts are appended.
		/// </summary>
		public LayoutInfo GetServerLayout(string metaUIType){
			var layout = new LayoutInfo ();
			var treeJson = GetResourceFile(string.Format ("{0}.reference.json", metaUIType), true);
			var tree = ReferenceHelper.LoadTree (treeJson);
			ReferenceHelper.MergeReferences (tree);
			layout.Traits = tree.Serialize ();
			return layout;
		}

		/// <summary>
		/// Serializes the cached server settings through MetaSettings for the UI payload.
		/// </summary>
		private string GetServerMetaSettings() {
			var updater = new MetaSettings ();
			updater.Load (_serverSettings);
			return updater.Serialize (false);
		}

		/// <summary>
		/// Traits is round-tripped through TraitTree and reserialized without indentation, which
		/// compacts it; with no metaUIType, Traits stays null and only the current server settings
		/// are sent.
		/// </summary>
		public IMetaStuff GetServerMetaStuff(string metaUIType){
			LayoutInfo layout = null;
			if (!string.IsNullOrEmpty (metaUIType)) {
				layout = GetServerLayout (metaUIType);
				MetaUI.TraitTree newTraits = Newtonsoft.Json.JsonConvert.DeserializeObject<MetaUI.TraitTree> (layout.Traits);
				layout.Traits = Newtonsoft.Json.JsonConvert.SerializeObject (newTraits, Formatting.None);
			}

			return new MetaStuff (){ 
				Traits = layout != null ? layout.Traits : null,
				Template = layout != null ? layout.Template : null,
				Settings = GetServerMetaSettings()
			};
		}

		/// <summary>
		/// A missing file, or any exception while reading or parsing, yields a new instance with
		/// constructor defaults; Initialize runs on both paths, since Deserialize calls it too.
		/// </summary>
		private T LoadSettings<T>(string fileName) where T : SettingsBase, new() {
			if (File.Exists(fileName)) {
				try{
					return SettingsBase.Deserialize<T>(File.ReadAllText(fileName));
				}catch{
					//can throw on logging settings when settings are invalid
				}
			}
			var ret = new T();
			ret.Initialize ();
			return ret;
		}
		/// <summary>
		/// Overwrites the file with indented JSON that omits properties equal to their defaults.
		/// </summary>
		private void SaveSettings(string fileName, SettingsBase source){
			File.WriteAllText(fileName, source.Serialize());
		}

		/// <summary>
		/// Replaces both cached objects, so objects fetched earlier through the getters no longer
		/// reflect the cache. In both lists, entries with null or empty IDs are dropped and blank
		/// names become Empty; for example, a configuration named "  " loads as "Empty". These
		/// changes stay in memory until the next save.
		/// </summary>
		public void LoadFromDisk() {
			_clientSettings = this.LoadSettings<ClientSettings>(SettingsFileClientPath);
			_serverSettings = this.LoadSettings<ServerSettings>(SettingsFileServerPath);

			//null guid strings can sneak in as IDs, filter those out so they can't:
			_serverSettings.Configurations = _serverSettings.Configurations.Where(c => !string.IsNullOrEmpty(c.ID)).ToList();
			_serverSettings.Configurations.ForEach (c => c.Name = string.IsNullOrWhiteSpace (c.Name) ? "Empty" : c.Name);

			_clientSettings.Configurations = _clientSettings.Configurations.Where(c => !string.IsNullOrEmpty(c.ID)).ToList();
			_clientSettings.Configurations.ForEach (c => c.Name = string.IsNullOrWhiteSpace (c.Name) ? "Empty" : c.Name);
		}

		public IBaseConfiguration[] GetServerConfigurations() {
			return _serverSettings.Configurations.ToArray ();
		}

		public string GetAlertSettings() {
			return String.Empty;
		}

		/// <summary>
		/// Unlike GetServerMetaStuff, Traits is the raw resource JSON, with no merging or
		/// reformatting.
		/// </summary>
		public IMetaStuff GetMetaStuff(string resource) {
			return new MetaStuff() {
				Traits = GetResourceFile($"{resource}.reference.{GeneratedAssemblyResolver.JSON_EXTENSION}", true),
				Template = GetResourceFile($"{resource}.reference.{GeneratedAssemblyResolver.TEMPLATE_EXTENSION}", false)
			};
		}

		private string MagHubSettingsFilePath {
			get{ return Path.Combine( _settingsDirectory, "maghub_settings.json"); }
		}
		/// <summary>
		/// Null until first read; after that the cached object is returned even if the file
		/// changes, until SaveMagHubClientSettings replaces it.
		/// </summary>
		private MagHubClientSettings _cachedMagHubSettings;
		private object _magHubSettingsSyncRoot = new object();

		/// <summary>
		/// A missing or unparsable file, or JSON null, gives an empty MagHubClientSettings that is
		/// cached, so the file is not read again.
		/// </summary>
		public MagHubClientSettings GetMagHubClientSettings() {
			lock (_magHubSettingsSyncRoot) {
				if (_cachedMagHubSettings == null) {
					try {
						if (File.Exists (MagHubSettingsFilePath)) {
							_cachedMagHubSettings = JsonConvert
								.DeserializeObject<MagHubClientSettings> (
									File.ReadAllText (MagHubSettingsFilePath));
						}
					} catch {
					}
					_cachedMagHubSettings = _cachedMagHubSettings ?? new MagHubClientSettings ();
				}
				return _cachedMagHubSettings;
			}
		}
		/// <summary>
		/// Writes the file before updating the cache, so if the write throws, the previous cached
		/// value stays; returns the argument itself.
		/// </summary>
		public MagHubClientSettings SaveMagHubClientSettings(MagHubClientSettings settings) {
			lock (_magHubSettingsSyncRoot) {
				var raw = Newtonsoft.Json.JsonConvert.SerializeObject (settings, Newtonsoft.Json.Formatting.Indented);
				File.WriteAllText (MagHubSettingsFilePath, raw);
				_cachedMagHubSettings = settings;
			}
			return _cachedMagHubSettings;
		}

		// Used when logging out of MagHub
		public void ClearMaghubClientSettings() {
			// GetServerSettings returns the cached object, so these edits apply in memory before
			// the save.
			var serverSettings = GetServerSettings ();
			serverSettings.CloudServerSettings.MagnetoConfigProtocolUrl = string.Empty;
			serverSettings.CloudServerSettings.SentinelConfigProtocolUrl = string.Empty;
			serverSettings.CloudServerSettings.IsMagnetoClient = false;
			serverSettings.CloudServerSettings.IsSentinelClient = false;
			SaveServerSettings (serverSettings);
		}
		/// <summary>
		/// Checks the expiry flag, then the URL's parse, then its mode; any failure throws before
		/// settings change. Only the matching flag and URL are set and the other pair is left as it
		/// was, so both client kinds can be enabled at once.
		/// </summary>
		public void UseMagHubConfigUrl(string configUrl){
			if (betaEnded) {
				throw new Exception("This build is past its expiration date. If you were given access to a private/enterprise/debug build, please contact your sales representative for help acquiring a more recent build.");
			}

			Protocol.ProtocolUri streamURI;
			var success = Protocol.ProtocolUri.TryParse(configUrl, out streamURI);
			if (!success) {
				throw new ArgumentException ("Invalid protocol URL format, must begin with maghub:// or sentinel://: " + configUrl);
			}
			var serverSettings = GetServerSettings ();
			var cloudSettings = serverSettings.CloudServerSettings;
			if (streamURI.Mode == Protocol.Mode.MagnetoCloud) {
				cloudSettings.IsMagnetoClient = true;
				cloudSettings.MagnetoConfigProtocolUrl = configUrl;
			} else if (streamURI.Mode == Protocol.Mode.Sentinel) {
				cloudSettings.IsSentinelClient = true;
				cloudSettings.SentinelConfigProtocolUrl = configUrl;
			} else {
				throw new ArgumentException ("Unrecognized URL mode: " + streamURI.Mode);
			}

			SaveServerSettings (serverSettings);
		}

	}
}
