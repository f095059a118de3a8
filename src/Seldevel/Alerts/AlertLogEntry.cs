using System;

namespace Seldevel.Alerts
{
	/// <summary>
	/// One firing of an action, as the alert log keeps it.
	/// </summary>
	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class AlertLogEntry : IAlertLogEntry
	{
		public int ID { get; set; }

		public int AlertID { get; set; }

		public int AlertActionID { get; set; }

		public string AlertActionType { get; set; }

		public int AlertConditionID { get; set; }

		public string SessionID { get; set; }

		public int HostID { get; set; }

		public DateTime Timestamp { get; set; }

		public ConditionTriggeredState ConditionState { get; set; }

		public string ActionDesc { get; set; }
	}
}
