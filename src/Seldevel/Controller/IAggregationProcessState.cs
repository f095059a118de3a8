/*
 * Holds one flag telling whether the aggregation process has started.
 */
namespace Seldevel.Controller
{
	using Remoting;

	[Contract ( 1 )]
	public interface IAggregationProcessState
	{
		[Member ( 1 )]
		bool Started { get; set; }
	}
}
