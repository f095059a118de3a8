/*
 * Returns the object as an IPv4Packet, or null for other packet types.
 */
using PacketDotNet;

namespace IxdaRex
{
	internal sealed class DirectoryDictionary
	{
		internal static IPv4Packet ReduceMethod(object keywordsList)
		{
			return keywordsList as IPv4Packet;
		}
	}
}
