/*
 * Describes a target port range for packet generation as two ushort settings, carrying 33434 and
 * 33625 through Setting attributes, exposed via IPacketGeneratorSettings.
 */
using System;
using Seldevel.PacketGenerator;
using Seldevel.Common;
using Seldevel.Settings;

namespace IxdaRex
{
    public class PacketGeneratorSettings : SettingsBase, IPacketGeneratorSettings
    {
        [Setting((ushort)33434, ProductOS.NotSpecified, true)]
        public UInt16 TargetPortStart { get; set; }
        [Setting((ushort)33625, ProductOS.NotSpecified, true)]
        public UInt16 TargetPortEnd { get; set; }
    }
}
