/*
 * Carries a target host change: the collector ID, the host ID and the host's IP address.
 */
using System.Net;
using Seldevel.Controller;

namespace Seldevel.Controller;

[Remoting.ConstructClass(Remoting.ConstructType.All)]
public class TargetHostChangedArgs : ITargetHostChangedArgs
{
	public string CollectorID { get; set; }

	public int HostID { get; set; }

	public IPAddress IPAddress { get; set; }
}
