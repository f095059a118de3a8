using System;

namespace Seldevel.Settings
{
	/// <summary>
	/// The hub configuration links: maghub://… configures the hub (Magneto) client, sentinel://…
	/// the Sentinel agent.
	/// </summary>
	public static class Protocol
	{
		public enum Mode
		{
			MagnetoCloud,
			Sentinel,
		}

		public class ProtocolUri
		{
			public Mode Mode { get; private set; }

			public Uri Uri { get; private set; }

			public static bool TryParse(string url, out ProtocolUri protocolUri)
			{
				protocolUri = null;
				if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
					return false;

				Mode mode;
				if (string.Equals(uri.Scheme, "maghub", StringComparison.OrdinalIgnoreCase))
					mode = Mode.MagnetoCloud;
				else if (string.Equals(uri.Scheme, "sentinel", StringComparison.OrdinalIgnoreCase))
					mode = Mode.Sentinel;
				else
					return false;

				protocolUri = new ProtocolUri { Mode = mode, Uri = uri };
				return true;
			}
		}
	}
}
