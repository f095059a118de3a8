/*
 * Reports that a host's has-alert flag changed, with the new value.
 */
namespace Seldevel.Controller
{
	using Remoting;

	[Contract(1)]
	public interface IHostHasAlertChangedArgs
	{
		[Member(1)]
		int HostID { get; set; }

		[Member ( 2 )]
		bool HasAlert { get; set; }
	}

}
