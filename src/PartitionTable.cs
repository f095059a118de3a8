using System;
using Seldevel.PacketGenerator;
using Seldevel.Common;
using Seldevel.Settings;

namespace IxdaRex
{
    /// <summary>
    /// The TCP generator's settings: the port its SYN probes go to.
    /// </summary>
    public class PartitionTable : SettingsBase, IPacketGeneratorSettings
    {
        [Setting((ushort)80, ProductOS.NotSpecified, true)]
        public UInt16 TCPPort { get; set; }
    }
}
