/*
 * Root of the server settings tree: squad and database identifiers, a list of server
 * configurations, and sections for web, email, ad hoc, dynamic DNS and cloud settings.
 */
using System.Collections.Generic;
using IxdaRex;
using Seldevel.Common;
using Seldevel.Settings.Server;

namespace Seldevel.Settings
{
	public class ServerSettings : SettingsBase
	{
		[Setting]
		public string DefaultConfigID { get; set; }

		[Setting]
		public string LastSquadGuid { get; set; }

		[Setting]
		public string SentinelSquadGuid { get; set; }

		[Setting(false, ProductOS.NotSpecified, true)]
		public bool DisableOpenLastSquad { get; set; }

		[Setting]
		public string DatabaseFolder { get; set; }

		[Setting]
		public List<ServerConfiguration> Configurations { get; set; }

		[Setting]
		public WebServerSettings WebServerSettings { get; set; }

		[Setting]
		public EmailSettings EmailSettings { get; set; }

		[Setting]
		public AdHocSettings AdHocSettings { get; set; }

		[Setting]
		public DynamicDnsSettings DynamicDnsSettings { get; set; }

		[Setting]
		public CloudServerSettings CloudServerSettings { get; set; }

		/// <summary>
		/// Every section and the configuration list start non-null, so callers can use them without
		/// null checks.
		/// </summary>
		public ServerSettings()
		{
			Configurations = new List<ServerConfiguration>();
			WebServerSettings = new WebServerSettings();
			EmailSettings = new EmailSettings();
			AdHocSettings = new AdHocSettings();
			DynamicDnsSettings = new DynamicDnsSettings();
			CloudServerSettings = new CloudServerSettings();
		}

		/// <summary>
		/// Unlike ClientSettings, this adds no configuration, so Configurations may stay empty and
		/// DefaultConfigID is not filled in here.
		/// </summary>
		public override void Initialize()
		{
		}
	}
}
