/*
 * Returns the object as an IcmpV6Packet, or null otherwise.
 */
using PacketDotNet;

namespace IxdaRex
{
	internal sealed class DialogFactory
	{
		internal static IcmpV6Packet ReduceMethod(object keywordsList)
		{
			return keywordsList as IcmpV6Packet;
		}
	}
}
