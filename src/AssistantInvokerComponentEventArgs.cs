/*
 * Holds one shared Actipro DockingPaneEventArgs instance in a static field.
 */
using ActiproSoftware.Windows.Controls.Docking;

namespace IxdaRex
{
    internal sealed class AssistantInvokerComponentEventArgs
    {
        internal static DockingPaneEventArgs nameID;
    }
}
