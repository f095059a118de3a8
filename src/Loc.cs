using System.Threading;

namespace IxdaRex
{
    /// <summary>
    /// The trace graph's texts: the headings of its plain-text export and the name of its stat
    /// update thread (the resources it names are not in the sources; these texts follow their use).
    /// </summary>
    public static class Loc
    {
        public static class Strings
        {
            public static string FileDetailsTargetPlainShort => "Target";
            public static string FileDetailsTargetAddress => "IP address";
            public static string Range => "Range";
            public static string Hop => "Hop";
            public static string RecPackets => "Count";
            public static string LostPacketsPct => "% Loss";
            public static string MinLatency => "Min";
            public static string MaxLatency => "Max";
            public static string AvgLatency => "Avg";
            public static string Host => "Host";
            public static string UpdatingDisplay => "Updating display";
        }

        /// <summary>
        /// Names the calling worker thread for what it waits on, once.
        /// </summary>
        public static void WaitFor(string work)
        {
            if (Thread.CurrentThread.Name == null)
                Thread.CurrentThread.Name = work;
        }
    }
}
