/*
 * Returns the runtime type handle of AlertTemplateIgnoreAttribute through typeof.
 */
namespace IxdaRex
{
    internal sealed class ContextQueueStreamSettings
    {
        internal static System.RuntimeTypeHandle ClearTextFile() => typeof(Seldevel.Alerts.AlertTemplateIgnoreAttribute).TypeHandle;
    }
}
