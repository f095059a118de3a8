/*
 * Carries a host ID and whether that host now has an alert.
 */
using Seldevel.Controller;

namespace Seldevel.Controller;

[Remoting.ConstructClass(Remoting.ConstructType.All)]
public class HostHasAlertChangedArgs : IHostHasAlertChangedArgs
{
	public int HostID { get; set; }

	public bool HasAlert { get; set; }
}
