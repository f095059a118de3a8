namespace Seldevel.Common
{
	/// <summary>
	/// Keys of the phrases ProductContent gives: the alert conditions' type IDs and names, and
	/// the e-mail sender's messages.
	/// </summary>
	public enum PhraseKey
	{
		AlertCondLatencySampleCountID,
		AlertCondLatencySampleCountName,
		AlertCondLatencyOverTimeID,
		AlertCondLatencyOverTimeName,
		AlertCondRouteChangedID,
		AlertCondRouteChangedName,
		AlertCondRouteHasIpID,
		AlertCondRouteHasIpName,
		SMTPInvalidReturnAddressFmt,
		SMTPMissingSMTPServer,
		SMTPInvalidRecipientFmt,
		SMTPMissingSmtpUserPass,
		SMTPTimeoutFailure,
	}
}
