/*
 * Carries a fired or tested alert action to the client: alert ID and name, host, session, the
 * action's ID, type and serialized form, and trace data.
 */
namespace Seldevel.Alerts
{
	using Common;
	using Model;
	using Remoting;


	// Client asynchronous events
	[Contract ( 1 )]
	public interface IClientAlertActionEventArgs
	{
		[Member ( 1 )]
		int AlertID { get; set; }

		[Member ( 2 )]
		string AlertName { get; set; }

		[Member ( 3 )]
		int HostID { get; set; }

		[Member ( 4 )]
		string SessionID { get; set; }

		[Member ( 5 )]
		int AlertActionID { get; set; }

		[Member ( 6 )]
		string AlertActionType { get; set; }

		[Member ( 7 )]
		string SerializedAlertAction { get; set; }

		/// <summary>
		/// Passed and changed are two bools here, rather than the ConditionState or
		/// ConditionTriggeredState enums.
		/// </summary>
		[Member ( 8 )]
		bool ConditionStatePassed { get; set; }

		[Member ( 9 )]
		bool ConditionStateChanged { get; set; }

		[Member ( 10 )]
		ITraceEventArgs TraceEventArgs { get; set; }

	}
}
