/*
 * Copies a packet's generator target port range into two caller-supplied ref variables.
 */
using System;

namespace IxdaRex
{
    /// <summary>
    /// PacketInformation functional extension
    /// </summary>
    internal static class PacketInformationExtensions
    {
        public static void GetTargetPortRange(this Seldevel.PacketGenerator.PacketInformation packetInformation, ref UInt16 targetPortStart, ref UInt16 targetPortEnd)
        {
            targetPortStart = BitmapProvider.ReduceMethod(packetInformation.GeneratorSettings).TargetPortStart;
            // ReduceMethod runs again here, so each bound comes from a separate call on the same
            // GeneratorSettings.
            targetPortEnd = BitmapProvider.ReduceMethod(packetInformation.GeneratorSettings).TargetPortEnd;
        }
    }

}
