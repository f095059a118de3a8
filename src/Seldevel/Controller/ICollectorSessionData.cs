/*
 * Collector ID and session ID pair, returned by GetCollectorSessionData.
 */
namespace Seldevel.Controller
{
	using Remoting;


	[
		Contract ( 1 )
	]
	public interface ICollectorSessionData
	{
		[Member ( 1 )]
		string CollectorID { get; set; }

		[Member ( 2 )]
		string SessionID { get; set; }

	}

}
