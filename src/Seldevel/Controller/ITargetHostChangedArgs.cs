/*
 * Reports a collector's target host change: the collector, new host ID and its IP address.
 */
namespace Seldevel.Controller
{
	using Remoting;
	using System.Net;

	[Contract ( 1 )]
	public interface ITargetHostChangedArgs
	{
		[Member ( 1 )]
		string CollectorID { get; set; }

		[Member ( 2 )]
		int HostID { get; set; }

		[Member ( 3 )]
		IPAddress IPAddress { get; set; }
	}
}
