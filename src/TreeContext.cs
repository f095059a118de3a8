namespace IxdaRex
{
    /// <summary>
    /// Texts of the time graph's host name and time label (the resources it names are not in the
    /// sources; these texts follow their use).
    /// </summary>
    internal static class TreeContext
    {
        internal static string notSuggestionCheck => "*";
        internal static string hostsNotSelectedMessage => "No host";
        internal static string tracerouteSendLabel => "{0} ({1} - {2})";
        internal static string gmailMessage => "Average: ";
        internal static string olderExceptionCell => "%";
    }
}
