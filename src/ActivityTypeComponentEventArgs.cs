/*
 * Casts an object to IconSerializer; a mismatched type throws InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class ActivityTypeComponentEventArgs
    {
        internal static IconSerializer PublishIcon(object value)
        {
            return (IconSerializer) value;
        }
    }
}
