namespace IxdaRex
{
    /// <summary>
    /// Texts of the time graph's point tooltip and value format (the resources it names are not in
    /// the sources; these texts follow their use).
    /// </summary>
    internal static class Messages
    {
        internal static string hostsNeedWindowsMessage => "Latency: ";
        internal static string taskbarSelectionMessage => "Samples: ";
        internal static string prefixPersistent => "min ";
        internal static string dontAskCancelOption => "max ";
        internal static string proceedFileRemoved => "No reply";
        internal static string outputTraceRouteProgress => "Packet loss: ";
        internal static string tracerouteTargetCell => "{0:f0}";
    }
}
