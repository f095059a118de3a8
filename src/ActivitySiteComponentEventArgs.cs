/*
 * Casts an object to ConditionLayout, throwing InvalidCastException when the runtime type does not
 * match.
 */
namespace IxdaRex
{
    internal sealed class ActivitySiteComponentEventArgs
    {
        internal static ConditionLayout PublishIcon(object value)
        {
            return (ConditionLayout) value;
        }
    }
}
