/*
 * Describes one alert log record: the alert, action, condition, session and host involved, its
 * timestamp and a text description.
 */
namespace Seldevel.Alerts
{
	using Common;
	using Remoting;
	using System;

	[Contract ( 1 )]
	public interface IAlertLogEntry
	{
		[Member ( 1 )]
		int ID { get; set; }

		[Member ( 2 )]
		int AlertID { get; set; }

		[Member ( 3 )]
		int AlertActionID { get; set; }

		[Member ( 4 )]
		string AlertActionType { get; set; }

		[Member ( 5 )]
		int AlertConditionID { get; set; }

		[Member ( 6 )]
		string SessionID { get; set; }

		[Member ( 7 )]
		int HostID { get; set; }

		[Member ( 8 )]
		DateTime Timestamp { get; set; }

		/// <summary>
		/// Stored as the four-way triggered state rather than the plain pass or fail
		/// ConditionState.
		/// </summary>
		[Member ( 9 )]
		ConditionTriggeredState ConditionState { get; set; }

		[Member ( 10 )]
		string ActionDesc { get; set; }

	}

}
