using IxdaRex;

namespace Seldevel.Model
{
	public interface ISentinelConnectionInfo
	{
		PathScope ConnectionState { get; set; }
		int OpenSentinelSessions { get; set; }
		string LastConnectionErrorMessage { get; set; }
	}
}
