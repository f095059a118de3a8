/*
 * Loads, edits and saves a combined settings tree built from the local client settings and, when
 * the engine answers, the engine's own settings. Load reads the trait layout and client settings
 * from storage and fetches the engine's settings and trait layout through the ping server. It
 * merges the layouts, reconciles the client configuration list against the engine's list under the
 * current license, and joins both roots into one MetaSettings tree. The create, clone, move and
 * remove methods act on the client and engine configuration lists together, matching entries by
 * their ID value. Save writes the tree back into the client settings object, persists it through
 * storage and sends the engine part back through the ping server.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Newtonsoft.Json;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Settings;
using MetaUI;

namespace Seldevel.ViewModel
{
    /// <summary>
    /// Builds one settings tree from the local client settings and the engine's settings. The
    /// "Configurations" and "ServerSettings.Configurations" lists are kept in parallel, keyed by ID.
    /// </summary>
    public class SettingsViewModel
    {
        private MetaSetting _currentConfigMeta;
        public TraitTree TraitTree;

        private MetaSettings _metaSettings;
		private SettingStorage _storage;

		/// <summary>
		/// Client configurations that the license does not expose. PrepareClientConfigurations
		/// fills this list, and Save appends its entries back to the saved configurations so they
		/// stay in storage while hidden from the tree.
		/// </summary>
		private List<ClientConfiguration>	_hiddenClientConfigs	= new List<ClientConfiguration>();
		private ClientSettings				_clientSettings;

		/// <summary>
		/// Template text of the probe type most recently applied by SetPingType; it is set just
		/// before PingTypeChanged is raised.
		/// </summary>
		public string PingTypeTemplate;

		public event Action<string> PingTypeChanged;


		private IPingServer _pingServer;

		/// <summary>
		/// Invoked each time a license is needed, so Load and PrepareClientConfigurations see the
		/// license current at that moment.
		/// </summary>
		private Func<ILicense> _currentLicenseGetter;

		public SettingsViewModel(Func<ILicense> currentLicenseGetter, IPingServer pingServer, SettingStorage storage)
		{
			_storage = storage;

			_pingServer = pingServer;

			_currentLicenseGetter = currentLicenseGetter;
		}

		public MetaSetting CurrentConfigMeta
		{
			get { return _currentConfigMeta; }
			set { _currentConfigMeta = value; }
		}

		/// <summary>
		/// Assigning the tree also hands it to TraitTree when one exists, which is why Load
		/// deserializes TraitTree before MergeSettings assigns this property.
		/// </summary>
		public MetaSettings Settings
        {
			get
			{
                return _metaSettings;
            }
            set
            {
				_metaSettings = value;
                if(TraitTree != null)
                {
                    TraitTree.Settings = Settings;
                }
            }
        }

        /// <summary>
        /// Replaces or appends top-level traits only. An incoming child replaces an existing child
        /// that matches on all four fields; otherwise it is added. Deeper levels are not compared,
        /// and nothing happens if either tree lacks a root or children.
        /// </summary>
        public void MergeLayouts(TraitTree incomingTree)
        {
            if(incomingTree?.Root?.Children != null && TraitTree?.Root?.Children != null)
            {
                foreach(var trait in incomingTree.Root.Children)
                {
                    //                          Name                Path                Type                DisplayName
                    Trait match = null;
                    foreach(var existingTrait in TraitTree.Root.Children)
                    {
                        if( existingTrait.Name == trait.Name && 
                            existingTrait.SettingPath == trait.SettingPath &&
                            existingTrait.Type == trait.Type && 
                            existingTrait.DisplayName == trait.DisplayName)
                        {
                            match = existingTrait;
                            break;
                        }
                    }

                    // The match is removed and the incoming trait is added through AddChild, so a
                    // replaced trait moves to the end of the root's children. For existing [X, Y]
                    // and incoming X, the result is [Y, X].
                    if (match != null)
                        TraitTree.Root.Children.Remove(match);

                    TraitTree.Root.AddChild(trait);
                }
            }
        }

        /// <summary>
        /// Rebuilds _clientSettings.Configurations against the engine's Configurations list, so
        /// _clientSettings must already be loaded. Kept client entries stay in their client order,
        /// and entries for engine configurations with no client counterpart are created and
        /// appended.
        /// </summary>
        public void PrepareClientConfigurations(MetaSettings serverSettings)
        {
			// All endpoints defined in the core will need to be defined here
			// Fetch all of the client configurations
			var configs = serverSettings.GetSetting("Configurations");

			// Determine which client configurations will be exposed
			List<MetaSetting> allowedConfigs = new List<MetaSetting>();
			// Pro mode, or an engine list of zero or one entries, exposes everything; otherwise
			// only the first engine configuration is shown.
			if (_currentLicenseGetter().IsProMode() || configs.Children.Count < 2)
			{
				allowedConfigs.AddRange(configs.Children);
			}
			else
			{
				allowedConfigs.Add(configs.Children[0]);
			}


			// Remove any configurations
			var oldConfigs = new List<ClientConfiguration>();
			oldConfigs.AddRange(_clientSettings.Configurations);
			_clientSettings.Configurations.Clear();

			// Each old client config is kept if its ID matches an allowed engine config, which is
			// then removed from allowedConfigs so it is not recreated below. Example in non-pro
			// mode: the engine has A, B, C and the client has A, B. Allowed is [A], so A is kept,
			// B goes to the hidden list and nothing new is created.
			foreach (var oldConfig in oldConfigs)
			{
				bool keep = false;
				foreach (var config in allowedConfigs)
				{
					var conf = config.GetSetting("ID");
					if (conf != null && conf.GetValue<string>() == oldConfig.ID)
					{
						_clientSettings.Configurations.Add(oldConfig);
						allowedConfigs.Remove(config);
						keep = true;
						break;
					}
				}

				if (!keep)
				{
					_hiddenClientConfigs.Add(oldConfig);
				}
			}

			// Add new configs
			foreach (var config in allowedConfigs)
			{
				// Whatever remains in allowedConfigs has no client entry yet, so a new one is
				// built from the engine's Shared settings and ID.
				var configId = config.GetSetting("ID");
				var shared = new SharedConfiguration();

				var sharedSetting = config.GetSetting("Shared");
				sharedSetting.Save(shared);

                var clientConfig = new ClientConfiguration(shared);
				clientConfig.ID = configId.GetValue<string>();

				var nameSetting = config.GetSetting ("Name");

				clientConfig.Name = nameSetting.GetValue<string> ();

				// An empty or whitespace name falls back to the ID, so each newly created entry
				// has a displayable name.
				if (string.IsNullOrWhiteSpace (clientConfig.Name)) 
				{
					clientConfig.Name = clientConfig.ID;
				}

				clientConfig.DisplaySettings = new DisplaySettings(clientConfig);

				_clientSettings.Configurations.Add(clientConfig);
			}
		}

        /// <summary>
        /// Places the client tree and, when present, the engine tree as children of a fresh root; a
        /// null argument yields a tree with client settings only.
        /// </summary>
        public void MergeSettings(MetaSettings serverSettings)
		{
			MetaSettings clientSettings = new MetaSettings();
			clientSettings.Load(_clientSettings);

			MetaSettings settings = new MetaSettings();
			settings.Root.AddChild(clientSettings.Root);

			if (serverSettings != null)
				settings.Root.AddChild(serverSettings.Root);

            Settings = settings;
        }

		public bool CanMoveConfigUp(MetaSetting clientSettings)
		{
			// IndexOf gives -1 for a setting not in the list, so this is false both for the first
			// entry and for an unknown one.
			return Settings["Configurations"].Children.IndexOf(clientSettings) > 0;
		}

		public bool CanMoveConfigDown(MetaSetting clientSettings)
		{
			return Settings["Configurations"].Children.IndexOf(clientSettings) < Settings["Configurations"].Children.Count - 1;
		}

		public bool CanRemoveConfig(MetaSetting ClientSetting)
		{
			// At least one configuration must remain, so removal is allowed only while two or more
			// exist.
			return Settings.GetSetting("Configurations").Children.Count > 1;
		}

		public void MoveConfigUp(string configId)
		{
			var config = SearchConfigForID("Configurations", configId);
			if (config != null)
			{
				var parent = config.Parent;
				var index = parent.Children.IndexOf(config);
				// Removing and then inserting at index - 1 swaps the entry with the previous one:
				// in [A, B, C], moving C (index 2) gives [A, B] and then [A, C, B].
				if (index > 0)
				{
					parent.Children.Remove(config);
					parent.Children.Insert(index - 1, config);
				}
			}

			// The client list and the engine's list are moved in step, so the same ID keeps the
			// same position in both.
			config = SearchConfigForID("ServerSettings.Configurations", configId);
			if (config != null)
			{
				var parent = config.Parent;
				var index = parent.Children.IndexOf(config);
				if (index > 0)
				{
					parent.Children.Remove(config);
					parent.Children.Insert(index - 1, config);
				}
			}
		}

		public void MoveConfigDown(string configId)
		{
			var config = SearchConfigForID("Configurations", configId);
			if (config != null)
			{
				var parent = config.Parent;
				var index = parent.Children.IndexOf(config);
				// After the removal the list is one shorter, so inserting at index + 1 places the
				// entry after its former successor: moving A in [A, B, C] gives [B, C] and then
				// [B, A, C].
				if (index >= 0 && index < parent.Children.Count - 1)
				{
					parent.Children.Remove(config);
					parent.Children.Insert(index + 1, config);
				}
			}

			config = SearchConfigForID("ServerSettings.Configurations", configId);
			if (config != null)
			{
				var parent = config.Parent;
				var index = parent.Children.IndexOf(config);
				if (index >= 0 && index < parent.Children.Count - 1)
				{
					parent.Children.Remove(config);
					parent.Children.Insert(index + 1, config);
				}
			}
		}

		/// <summary>
		/// Resolves the path from the combined root and returns the first child whose ID value
		/// equals matchId. It returns null when the path is missing or no child matches, and a
		/// child without an ID is skipped.
		/// </summary>
		public MetaSetting SearchConfigForID(string path, string matchId)
		{
			var configs = Settings[path];
			if (configs != null)
			{
				if (configs.Children != null)
				{
					foreach (var child in configs.Children)
					{
						var configId = child["ID"];
						if (configId?.ValueStr == matchId)
						{ 
							return child;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Removes the first entry with the given ID from the client list and then from the engine
		/// list; every entry in both lists is expected to have an ID child.
		/// </summary>
		public void RemoveConfigID(string ConfigID)
		{
			var configuration = Settings["Configurations"];

			for (int i = 0; i < configuration.Children.Count(); i++)
			{
				if (configuration.Children[i]["ID"].ValueStr == ConfigID)
				{
					configuration.Children.RemoveAt(i);
					break;
				}
			}

			configuration = Settings["ServerSettings.Configurations"];

			for (int i = 0; i < configuration.Children.Count(); i++)
			{
				if (configuration.Children[i]["ID"].ValueStr == ConfigID)
				{
					configuration.Children.RemoveAt(i);
					return;
				}
			}
		}

		/// <summary>
		/// The client entry and the engine template share one new GUID, so later lookups by ID find
		/// both. Each is appended to its list, keeping the two lists in the same order.
		/// </summary>
		public string CreateNewConfig()
		{
			// Create config settings on client
			var conf = new ClientConfiguration(new SharedConfiguration());
			conf.ID = Guid.NewGuid().ToString();
            conf.Name = "New Configuration";
            var metaSettings = new MetaSettings(conf);

            Settings.GetSetting("Configurations").AddChild(metaSettings.Root);

			// Create config settings on server
			var serverSettings = _pingServer.GetNewServerConfig();
			var confID = serverSettings.GetSetting("ID");
			confID.SetValue(conf.ID);

            Settings.GetSetting("ServerSettings.Configurations").AddChild(serverSettings.Root);

			return conf.ID;
		}

		/// <summary>
		/// Copies the client and engine entries under one new GUID and names both after the client
		/// name with " (copy)". The copies are appended at the end of each list, not beside the
		/// original, and the method throws when either source entry is missing.
		/// </summary>
		public string CloneConfigID(string cloneID)
		{
			string newID = Guid.NewGuid().ToString();

            // Create config settings on client
            var clientSettings = SearchConfigForID("Configurations", cloneID);

			if(clientSettings == null)
				throw new Exception("Could not clone config " + cloneID + ": not found");

			var newClientSettings = clientSettings.Copy(new MetaSetting());

			newClientSettings["ID"].SetValue(newID);
			newClientSettings["Name"].SetValue(clientSettings["Name"].ValueStr + " (copy)");

            clientSettings.Parent.AddChild(newClientSettings);

			// Create config settings on server
			var serverSettings = SearchConfigForID("ServerSettings.Configurations", cloneID);

			if (serverSettings == null)
				throw new Exception("Could not clone config " + cloneID + ": not found");

			var newServerSettings = serverSettings.Copy(new MetaSetting());

			newServerSettings["ID"].SetValue(newID);
			newServerSettings["Name"].SetValue(clientSettings["Name"].ValueStr + " (copy)");

            serverSettings.Parent.AddChild(newServerSettings);

            return newID;
        }
        /// <summary>
        /// TraitTree and _clientSettings are set before the engine data is fetched, because
        /// MergeLayouts and PrepareClientConfigurations work on them. Without engine traits and
        /// settings, configurations are not reconciled and the tree holds client settings only.
        /// </summary>
        public void Load()
        {
			var license = _currentLicenseGetter();
            var layout = _storage.GetClientLayout(license.EffectiveMode);
			TraitTree = JsonConvert.DeserializeObject<TraitTree>(layout.Traits);

			_clientSettings = _storage.GetClientSettings();

            MetaSettings serverSettings = null;

			// Get settings that came from the engine
			// If we cannot load engine settings, just continue anyway using local
			// settings. It just means we cannot modify anything that needs to be
			// sent to the engine.
			var metaUIServerSettings = _pingServer.GetSettingMetaUI ("settings");

			if (metaUIServerSettings != null)
			{
                if(metaUIServerSettings.Traits != null && metaUIServerSettings.Settings != null)
                {
    				serverSettings = MetaSettings.Deserialize(metaUIServerSettings.Settings);
    				serverSettings.Init();

    				var traits = JsonConvert.DeserializeObject<TraitTree>(metaUIServerSettings.Traits);
    				MergeLayouts(traits);
                    PrepareClientConfigurations(serverSettings);
                }
			}


            MergeSettings(serverSettings);
        }

		public string GetPingType()
		{
			if (_currentConfigMeta != null)
			{
				var pingSettings = _currentConfigMeta ["Engine"];
				if (pingSettings != null)
				{
					var pingTypeName = pingSettings ["PingTypeID"];
					return pingTypeName.ValueStr;
				}
			}
			// An empty string means no configuration is selected or it has no Engine.
			return "";
		}

		public void SetInitialPingType()
		{
			// Expects a selected configuration with Engine, PingTypeID and PacketGenSettings
			// children; nothing is done when the stored probe type is empty.
			var ping = _currentConfigMeta["Engine"];
			var pingTypeNameSetting = ping["PingTypeID"];

			if (string.IsNullOrEmpty(pingTypeNameSetting.ValueStr) == false)
			{
				// Determine if we have children of the current ping type
				var pingConfig = ping["PacketGenSettings"];

                bool hasChildren = (pingConfig.Children != null && pingConfig.Children.Count > 0);

				// Reset only when the stored PacketGenSettings is empty. Otherwise the values already
				// saved for this probe type are kept.
				SetPingType(pingTypeNameSetting.ValueStr, !hasChildren);
			}
		}


		/// <summary>
		/// Returns without any change or event when the engine has no metadata for the name.
		/// Otherwise the probe type's traits are merged into the layout and its settings are
		/// attached under Engine, with reset passed on to AddWithChildren.
		/// </summary>
		public void SetPingType(string pingTypeName, bool reset = true)
		{
			var packetTypeMeta = _pingServer.GetPacketTypeMeta(pingTypeName);

			if (packetTypeMeta == null)
				return;

			var traits = JsonConvert.DeserializeObject<TraitTree>(packetTypeMeta.Traits);
			MergeLayouts(traits);

			var pingTypeSettings = MetaSettings.Deserialize(packetTypeMeta.Settings);
			
			// Renamed so it lands under Engine as the PacketGenSettings child that SetInitialPingType
			// reads.
			pingTypeSettings.Root.Name = "PacketGenSettings";
			_currentConfigMeta["Engine"].AddWithChildren(pingTypeSettings.Root, reset);

			// The template and the event come after the settings are attached, so handlers see the
			// new PacketGenSettings.
			this.PingTypeTemplate = packetTypeMeta.Template;
			PingTypeChanged?.Invoke(pingTypeName);
		}

		/// <summary>
		/// Copies the tree back into _clientSettings and re-adds the hidden configurations before
		/// any write, so both the storage write and the engine sync below work on the full list.
		/// </summary>
		public void Save()
		{
			Settings["ClientSettings"].Save(_clientSettings);

			_clientSettings.Configurations.AddRange(_hiddenClientConfigs);
			
			MetaSetting serverSettings = Settings.GetSetting("ServerSettings");

			if (serverSettings != null)
			{
				// Server settings are saved in the main config, which we don't care about here...
				var configs = Settings["ServerSettings.Configurations"];

				if(configs != null && configs.Children != null)
				{
					for (int i = 0; i < configs.Children.Count(); i++)
					{
						var config = configs.Children[i];

						// Engine entries are matched to client entries by ID, and an engine entry
						// without a client counterpart is left unchanged.
						var clientConfig = _clientSettings.Configurations.FirstOrDefault(c => c.ID == config["ID"].ValueStr);

						if (clientConfig != null)
						{
							// Update the settings that we may have changed
							if (string.IsNullOrEmpty(clientConfig.Name) == false)
								config["Name"].SetValue(clientConfig.Name);

							config["Shared"].Save(clientConfig.Shared);
						}
					}
				}

				// Save to the client settings
				_storage.SaveClientSettings(_clientSettings);
                
				// Only the ServerSettings subtree is sent, wrapped as the root of a new
				// MetaSettings.
				MetaSettings newServerSettings = new MetaSettings();
				newServerSettings.Root = serverSettings;

				_pingServer.SaveMetaSettings(newServerSettings);
            }
			else
			{
				// Save to the client settings
				_storage.SaveClientSettings(_clientSettings);
			}
        }
    }
}
