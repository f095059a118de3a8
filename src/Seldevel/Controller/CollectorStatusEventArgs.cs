/*
 * Carries a collector status change: the collector's ID, the action, its new status, and whether
 * it started for the first time.
 */
using Seldevel.Controller;

namespace Seldevel.Controller;

[Remoting.ConstructClass(Remoting.ConstructType.All)]
public class CollectorStatusEventArgs : ICollectorStatusEventArgs
{
	public string CollectorID { get; set; }

	public CollectorAction Action { get; set; }

	public CollectorStatus NewStatus { get; set; }

	public bool FirstTimeStarted { get; set; }
}
