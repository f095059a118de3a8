/*
 * Holds one static SMTPSetupException slot that the whole assembly shares.
 */
using Seldevel.Alerts;

namespace IxdaRex
{
    internal sealed class ToolbarTableDeviceStream
    {
        internal static SMTPSetupException keywordsList;
    }
}
