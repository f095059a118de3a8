/*
 * Casts an object to EventHandler<PacketInformation>, throwing InvalidCastException for a delegate
 * of another type.
 */
namespace IxdaRex
{
    internal sealed class ControlEventArgs
    {
        internal static System.EventHandler<Seldevel.PacketGenerator.PacketInformation> ClearTextFile(object currentWrapper) => (System.EventHandler<Seldevel.PacketGenerator.PacketInformation>)currentWrapper;
    }
}
