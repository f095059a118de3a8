/*
 * Allocates an AlertLogEntryModel array of the given length; a negative length throws
 * OverflowException.
 */
using IxdaRex.WPF.Alerts;

namespace IxdaRex
{
    internal sealed class ActivatorDesignerComponentEventArgs
    {
        internal static AlertLogEntryModel[] PublishIcon(int length)
        {
            return new AlertLogEntryModel[length];
        }
    }
}
