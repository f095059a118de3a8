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

            public static class ProgressInfo
            {
                /// <summary>
                /// The remote name of a progress loader and of its progress event (the event's own name).
                /// </summary>
                public const string LoaderInterfaceRegisterName = "ProgressInfo";
                public const string LoaderProgressChangedName = "ProgressChanged";
            }
        }
    }
}
