/*
 * Plain Setting-marked string, bool and int properties for whois servers, update checks and a
 * proxy, none with an attribute default.
 */
namespace Seldevel.Settings
{
	public class InternetSettings : SettingsBase
	{
		[Setting]
		public string WhoisServerStdLookups { get; set; }

		[Setting]
		public string WhoisServerIPBlockLookups { get; set; }

		[Setting]
		public bool CheckForUpdatesAutomatically { get; set; }

		[Setting]
		public string ProxyServer { get; set; }

		[Setting]
		public int ProxyServerPort { get; set; }

		[Setting]
		public string ProxyUsername { get; set; }

		[Setting]
		public string ProxyPassword { get; set; }
	}
}
