/*
 * Declares the callback that carries a log message for an alert action.
 */
namespace Seldevel.Alerts
{
	public delegate void AlertLogEventDelegate ( Alert alert, AlertAction action, string message );
}
