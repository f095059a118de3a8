/*
 * Collector states returned by Start, Pause and Close; Uninitialized is zero.
 */
using Remoting;

namespace Seldevel.Controller
{
	[Contract(1)]
	public enum CollectorStatus : int
	{
		Uninitialized,
		Closed,
		Running,
		Paused,
		AdminPaused,
		Closing
	}
}
