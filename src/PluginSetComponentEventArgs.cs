/*
 * Resets the caller's awaiter for a PacketInformation task to its default value, which drops the
 * task reference it held.
 */
using System.Runtime.CompilerServices;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
    internal sealed class PluginSetComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<PacketInformation> nameID)
        {
            nameID = new TaskAwaiter<PacketInformation>();
        }
    }
}
