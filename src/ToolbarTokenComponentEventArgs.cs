/*
 * Resets the caller's WINDOWPLACEMENT variable to default(WINDOWPLACEMENT) through the ref
 * parameter.
 */
using IxdaRex.WPF.Helpers;

namespace IxdaRex
{
    internal sealed class ToolbarTokenComponentEventArgs
    {
        internal static void PublishIcon(ref WINDOWPLACEMENT nameID)
        {
            nameID = default(WINDOWPLACEMENT);
        }
    }
}
