/*
 * Cloud connection flags and config URLs kept inside server settings; UseMagHubConfigUrl sets one
 * flag and URL pair, and ClearMaghubClientSettings resets all four.
 */
using Newtonsoft.Json;
using Seldevel.Common;

namespace Seldevel.Settings.Server {
	public class CloudServerSettings : SettingsBase {
		public CloudServerSettings() : base() { }

		[Setting("false")]
		public bool IsMagnetoClient { get; set; }

		[Setting("")]
		public string MagnetoConfigProtocolUrl { get; set; } //maghub-url

		[Setting("false")]
		public bool IsSentinelClient { get; set; }

		[Setting("")]
		public string SentinelConfigProtocolUrl { get; set; } //maghub-url
	}
}
