/*
 * Collector lifecycle steps, carried as Action in ICollectorStatusEventArgs.
 */
using Remoting;

namespace Seldevel.Controller
{
	[Contract(1)]
	public enum CollectorAction : int
	{
		Initialized, Started, Paused, Closed
	}
}
