/*
 * Collector modes backed by a byte; Local is zero and the default.
 */
namespace Seldevel.Controller
{
	using Remoting;

	[Contract ( 1 )]
	public enum CollectorMode : byte
	{
		Local,
		Magneto,
		Sentinel
	}
}
