using IxdaRex;

namespace Seldevel.Model
{
	[Remoting.Contract(1)]
	public interface ISentinelConnectionInfo
	{
		[Remoting.Member(1)]
		PathScope ConnectionState { get; set; }
		[Remoting.Member(2)]
		int OpenSentinelSessions { get; set; }
		[Remoting.Member(3)]
		string LastConnectionErrorMessage { get; set; }
	}
}
