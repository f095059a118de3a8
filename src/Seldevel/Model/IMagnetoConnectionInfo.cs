using IxdaRex;

namespace Seldevel.Model
{
	public interface IMagnetoConnectionInfo
	{
		PathScope ConnectionState { get; set; }
		int OpenMagnetoSessions { get; set; }
		string LastConnectionErrorMessage { get; set; }
	}
}
