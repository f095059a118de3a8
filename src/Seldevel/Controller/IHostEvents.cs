/*
 * Per-host source of trace-hop and host-name events, identified by contract ID and host ID.
 */
namespace Seldevel.Controller
{
	using Alerts;
	using Common;
	using Model;
	using IxdaRex;
	using Remoting;

	[Contract ( 1 )]
	public interface IHostEvents
	{
		event ControlSite TraceHop;
		event PackageStack HostNameChanged;

		[Member ( 1 )]
		string ContractID { get; set; }

		[Member ( 2 )]
		int HostID { get; set; }
	}
}
