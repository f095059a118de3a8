namespace Seldevel.Alerts
{
	/// <summary>
	/// Binds an alert to one host of one session.
	/// </summary>
	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class SessionHostAlertBinding : ISessionAlertConfig
	{
		public int ID { get; set; }

		public int AlertID { get; set; }

		public string SessionID { get; set; }

		public int HostID { get; set; }
	}
}
