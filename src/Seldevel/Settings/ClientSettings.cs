/*
 * Root of the client settings tree. It holds general and internet sections and a list of
 * configurations, and the first configuration counts as the default. Initialize puts one
 * configuration with a new GUID into the list when the list is empty, so afterwards the default
 * lookup finds an entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxdaRex;

namespace Seldevel.Settings
{
	public class ClientSettings : SettingsBase
	{
		[Setting]
		public GeneralSettings General { get; set; }

		[Setting]
		public InternetSettings Internet { get; set; }

		[Setting]
		public List<ClientConfiguration> Configurations { get; set; }

		public ClientSettings()
		{
			Configurations = new List<ClientConfiguration>();
			General = new GeneralSettings();
			Internet = new InternetSettings();
		}

		public override void Initialize()
		{
			if (Configurations.Count == 0)
			{
				ClientConfiguration item = new ClientConfiguration(new SharedConfiguration())
				{
					Name = ImageStream.ReduceMethod(17248),
					ID = Guid.NewGuid().ToString()
				};
				Configurations.Add(item);
			}
		}

		public ClientConfiguration GetDefaultConfiguration()
		{
			return Configurations.FirstOrDefault();
		}

		public ClientConfiguration GetConfiguration(string configID)
		{
			if (string.IsNullOrEmpty(configID))
			{
				return GetDefaultConfiguration();
			}
			// A null or empty ID means the first entry. Otherwise the first configuration whose ID
			// AspectTable.ReduceMethod accepts wins, and the result is null when none does.
			return Configurations.FirstOrDefault((ClientConfiguration c) => AspectTable.ReduceMethod(c.ID, configID));
		}
	}
}
