/*
 * Casts an object to MethodSet, throwing InvalidCastException when it is another type.
 */
namespace IxdaRex
{
    internal sealed class DatabaseEventArgs
    {
        internal static MethodSet PublishIcon(object value)
        {
            return (MethodSet) value;
        }
    }
}
