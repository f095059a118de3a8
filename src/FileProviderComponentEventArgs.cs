/*
 * Casts an object to ConditionInvoker; a mismatch throws InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class FileProviderComponentEventArgs
    {
        internal static ConditionInvoker PublishIcon(object value)
        {
            return (ConditionInvoker) value;
        }
    }
}
