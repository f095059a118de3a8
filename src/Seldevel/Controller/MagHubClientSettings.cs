using System.Collections.Generic;

namespace Seldevel.Controller
{
	/// <summary>
	/// The hub client's state kept in maghub_settings.json: for each hub connection, the ID of the
	/// last message received (so a reconnect resumes after it), and the last exception bundle ID
	/// sent to the Sentinel hub; and the sentinels last known, which the main window shows before
	/// the hub answers.
	/// </summary>
	public class MagHubClientSettings
	{
		public Dictionary<string, long> MagnetoLastMessageIDs { get; set; } = new Dictionary<string, long>();

		public Dictionary<string, long> SentinelLastMessageIDs { get; set; } = new Dictionary<string, long>();

		public long LastSentinelExceptionBundleID { get; set; }

		public List<ClientSentinelInfo> SentinelInfos { get; set; } = new List<ClientSentinelInfo>();
	}
}
