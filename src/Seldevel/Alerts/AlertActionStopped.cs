/*
 * Declares the callback signature used when an alert's action stops.
 */
namespace Seldevel.Alerts
{
	public delegate void AlertActionStoppedDelegate ( Alert alert, AlertAction action );
}
