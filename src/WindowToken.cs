/*
 * Settings type for the packet generator, declaring no members here.
 */
using Seldevel.PacketGenerator;
using Seldevel.Settings;

namespace IxdaRex
{    
    public class WindowToken : SettingsBase, IPacketGeneratorSettings
    {
    }
}
