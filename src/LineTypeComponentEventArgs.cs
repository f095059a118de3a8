/*
 * Narrows an object to ExceptionBundle with the as operator, so a null input or any other type
 * yields null.
 */
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    internal sealed class LineTypeComponentEventArgs
    {
        internal static ExceptionBundle PublishIcon(object nameID)
        {
            return nameID as ExceptionBundle;
        }
    }
}
