/*
 * Returns the object as SummaryWindowDetails, or null when it is another type.
 */
using Seldevel.ViewModel;

namespace IxdaRex
{
    internal sealed class DriveHelperComponentEventArgs
    {
        internal static SummaryWindowDetails PublishIcon(object value)
        {
            return value as SummaryWindowDetails;
        }
    }
}
