using Seldevel.Common;

namespace Seldevel.Settings.Server {
	/// <summary>
	/// The embedded web server: WebServerHost binds Port when ServerEnabled is set, and basic
	/// authentication checks Username and Password when Authenticate is set.
	/// </summary>
	public class WebServerSettings : SettingsBase {
		public WebServerSettings() : base() { }

		[Setting("false")]
		public bool ServerEnabled { get; set; }

		[Setting("8080")]
		public int Port { get; set; }

		[Setting("false")]
		public bool Authenticate { get; set; }

		[Setting("")]
		public string Username { get; set; }

		[Setting("")]
		public string Password { get; set; }
	}
}
