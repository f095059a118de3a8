namespace Seldevel.PacketGenerator
{
	/// <summary>
	/// Settings of one packet generator; each generator has its own settings class.
	/// </summary>
	public interface IPacketGeneratorSettings
	{
	}
}
