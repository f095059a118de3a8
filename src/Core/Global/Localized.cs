namespace IxdaRex.Core.Global
{
    /// <summary>
    /// Texts the program formats for display and logs.
    /// </summary>
    public static class Localized
    {
        public static class UI
        {
            public static class StatsRecord
            {
                /// <summary>
                /// Time, non-participating flag, start/stop flag, jitter, average, sent, lost.
                /// </summary>
                public new const string ToString = "{0:o} np={1} ss={2} jitter={3} avg={4} sent={5} lost={6}";
            }
        }
    }
}
