namespace Seldevel.Alerts
{
	/// <summary>
	/// Texts of the alert actions.
	/// </summary>
	public static class Resources
	{
		public const string Alerts_SendEmail_Type = "Send e-mail";

		public const string Alerts_SendEmail_SentEmailTo = "Sent e-mail to {0}";
	}
}
