/*
 * Holds one shared static SyntaxEditor control reference, null until it is assigned.
 */
using ActiproSoftware.Windows.Controls.SyntaxEditor;

namespace IxdaRex
{
    internal sealed class FormQueueComponentEventArgs
    {
        internal static SyntaxEditor nameID;
    }
}
