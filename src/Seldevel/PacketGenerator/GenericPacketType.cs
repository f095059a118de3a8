namespace Seldevel.PacketGenerator
{
	/// <summary>
	/// The kind of probe a packet type sends, whatever generator sends it.
	/// </summary>
	public enum GenericPacketType
	{
		ICMP,
		UDP,
		TCP
	}
}
