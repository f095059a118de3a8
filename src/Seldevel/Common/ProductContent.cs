using System.Collections.Generic;

namespace Seldevel.Common
{
	/// <summary>
	/// The product's phrases by key. A type ID is stored with each saved condition, so it must not
	/// change.
	/// </summary>
	public static class ProductContent
	{
		private static readonly Dictionary<PhraseKey, string> phrases = new Dictionary<PhraseKey, string>
		{
			{ PhraseKey.AlertCondLatencySampleCountID, "Seldevel.Alerts.Conditions.LatencySampleCount" },
			{ PhraseKey.AlertCondLatencySampleCountName, "Latency over a limit in a number of samples" },
			{ PhraseKey.AlertCondLatencyOverTimeID, "Seldevel.Alerts.Conditions.LatencyOverTime" },
			{ PhraseKey.AlertCondLatencyOverTimeName, "Latency over a limit for part of a period" },
			{ PhraseKey.AlertCondRouteChangedID, "Seldevel.Alerts.Conditions.RouteChanged" },
			{ PhraseKey.AlertCondRouteChangedName, "Route changed" },
			{ PhraseKey.AlertCondRouteHasIpID, "Seldevel.Alerts.Conditions.RouteHasIP" },
			{ PhraseKey.AlertCondRouteHasIpName, "Route has IP address" },
			{ PhraseKey.SMTPInvalidReturnAddressFmt, "The return address '{0}' is not a valid e-mail address." },
			{ PhraseKey.SMTPMissingSMTPServer, "No SMTP server is set." },
			{ PhraseKey.SMTPInvalidRecipientFmt, "The recipient '{0}' is not a valid e-mail address." },
			{ PhraseKey.SMTPMissingSmtpUserPass, "SMTP authentication is on, but no user name or password is set." },
			{ PhraseKey.SMTPTimeoutFailure, "The SMTP server did not answer in time." },
		};

		public static string Get(PhraseKey key)
		{
			return phrases[key];
		}
	}
}
