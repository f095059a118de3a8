/*
 * Pairs an alert with a host; GetAllAlertConfigsForSession returns these per session.
 */
namespace Seldevel.Alerts
{
	using Common;
	using Remoting;


	[Contract ( 1 )]
	public interface ISessionAlertConfig
	{
		[Member ( 1 )]
		int AlertID { get; set; }

		[Member ( 2 )]
		int HostID { get; set; }

	}

}
