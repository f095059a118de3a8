/*
 * Reports whether the sentinel connection is now up or down.
 */
namespace Seldevel.Controller
{
	using Remoting;

	[Contract ( 1 )]
	public interface ISentinelConnectionChangedArgs
	{
		[Member ( 1 )]
		bool Connected { get; set; }
	}

}
