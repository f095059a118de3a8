/*
 * Lists an alert condition's outcome as pass or fail, each split by whether it just changed; the
 * Display names are the labels shown to users.
 */
namespace Seldevel.Alerts
{
	// When ConditionState changes, we fire these events
	public enum ConditionTriggeredState
	{
		/// <summary>
		/// Zero value, so an unset ConditionTriggeredState reads as PassUnchanged.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Display ( Name = "Passing" )]
		PassUnchanged,

		[System.ComponentModel.DataAnnotations.Display ( Name = "Started Passing" )]
		PassChanged,

		[System.ComponentModel.DataAnnotations.Display ( Name = "Failing" )]
		FailUnchanged,

		[System.ComponentModel.DataAnnotations.Display ( Name = "Started Failing" )]
		FailChanged
	}
}
