using IxdaRex;

namespace Seldevel.Model
{
	[Remoting.Contract(1)]
	public interface IMagnetoConnectionInfo
	{
		[Remoting.Member(1)]
		PathScope ConnectionState { get; set; }
		[Remoting.Member(2)]
		int OpenMagnetoSessions { get; set; }
		[Remoting.Member(3)]
		string LastConnectionErrorMessage { get; set; }
	}
}
