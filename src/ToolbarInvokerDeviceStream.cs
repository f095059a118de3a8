/*
 * Holds one assembly-wide static SendEmail slot, which starts at its type's default value.
 */
using Seldevel.Alerts.Actions;

namespace IxdaRex
{
    internal sealed class ToolbarInvokerDeviceStream
    {
        internal static SendEmail keywordsList;
    }
}
