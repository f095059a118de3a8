namespace WebInterface
{
    /// <summary>
    /// The field to sort the graphing with.
    /// </summary>
    public enum ColumnType
    {
        /// <param name="Hop">Hop</param>
        Hop = 0,
        /// <param name="ErrCount">Error Count</param>
        ErrCount = 1,
        /// <param name="PacketLoss">Packet Loss</param>
        PacketLoss = 2,
        /// <param name="IPAddress">IP Address</param>
        IPAddress = 3,
        /// <param name="DNSName">DNS Name</param>
        DNSName = 4,
        /// <param name="Avg">Average</param>
        Avg = 5,
        /// <param name="Min">Minimum</param>
        Min = 6,
        /// <param name="Max">Maximum</param>
        Max = 7,
        /// <param name="Cur">Current</param>
        Cur = 8,
        /// <param name="Graph">Graph</param>
        Graph = 9,
        /// <param name="User">User</param>
        User = 10
    }
}
