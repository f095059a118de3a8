namespace IxdaRex
{
    /// <summary>
    /// The messages of the session view model's own errors.
    /// </summary>
    internal static class SR
    {
        internal static string MainWindowModel_AddCollector_MainWindowModel_ThisModelAlreadyHasACollectorSet => "This model already has a collector set.";

        internal static string MainWindowModel_TraceDetailsGrid_MainWindowModel_DoesNotHaveARepeater => "This model does not have a collector.";

        internal static string MainWindowModel_TraceDetailsGrid_MainWindowModel_ThisModelDoesNotHaveACollectorAssociated => "This model does not have a collector ID associated.";
    }
}
