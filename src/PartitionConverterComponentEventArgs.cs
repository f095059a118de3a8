/*
 * Narrows an object to SMTPSetupException with the as operator, so a null input or any other type
 * yields null.
 */
using Seldevel.Alerts;

namespace IxdaRex
{
    internal sealed class PartitionConverterComponentEventArgs
    {
        internal static SMTPSetupException PublishIcon(object nameID)
        {
            return nameID as SMTPSetupException;
        }
    }
}
