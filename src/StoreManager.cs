namespace IxdaRex
{
    static class StoreManager
    {
        /// <summary>
        /// Reads the TCP port from the generator settings attached to the packet information.
        /// </summary>
        public static ushort ReduceMethod(this Seldevel.PacketGenerator.PacketInformation packetInformation)
        {
            return IconConverter.ReduceMethod(packetInformation.GeneratorSettings).TCPPort;
        }
    }
}
