namespace Seldevel.Alerts
{
	using Seldevel.Model;

	// Client asynchronous events
	public delegate void ClientAlertActionFiredDelegate ( IClientAlertActionEventArgs args );
}
