/*
 * Overwrites the caller's ProcessTable variable with default(ProcessTable) through the ref
 * parameter.
 */
namespace IxdaRex
{
    internal sealed class DockingPaneSerializer
    {
        internal static void ClearTextFile(ref ProcessTable currentWrapper) => currentWrapper = default(ProcessTable);
    }
}
