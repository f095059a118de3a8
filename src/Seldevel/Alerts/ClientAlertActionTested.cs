/*
 * Client callback for a tested alert action, shaped like the fired one.
 */
namespace Seldevel.Alerts
{
	public delegate void ClientAlertActionTestedDelegate ( IClientAlertActionEventArgs args );
}
