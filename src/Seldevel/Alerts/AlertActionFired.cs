/*
 * Declares the callback signature for an alert action firing on a condition.
 */
namespace Seldevel.Alerts
{
	using Seldevel.Model;

	public delegate void AlertActionFiredDelegate ( Alert alert, AlertAction action, AlertCondition condition,
				ConditionState state, bool conditionDidChange, ITraceEventArgs traceEventArgs );

}
