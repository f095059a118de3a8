/*
 * Declares a settings type for the packet generator that adds nothing of its own to the interface.
 */
using System.ComponentModel.DataAnnotations;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
	public class CommandList: IPacketGeneratorSettings
	{
	} 
}
