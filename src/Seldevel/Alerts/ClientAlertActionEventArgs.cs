using Seldevel.Model;

namespace Seldevel.Alerts
{
	/// <summary>
	/// A fired or tested action as clients are told of it.
	/// </summary>
	[Remoting.ConstructClass(Remoting.ConstructType.All)]
	public class ClientAlertActionEventArgs : IClientAlertActionEventArgs
	{
		public int AlertID { get; set; }

		public string AlertName { get; set; }

		public int HostID { get; set; }

		public string SessionID { get; set; }

		public int AlertActionID { get; set; }

		public string AlertActionType { get; set; }

		public string SerializedAlertAction { get; set; }

		public bool ConditionStatePassed { get; set; }

		public bool ConditionStateChanged { get; set; }

		public ITraceEventArgs TraceEventArgs { get; set; }
	}
}
