/*
 * Casts an object to ClientInvoker; a wrong runtime type throws InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class BitmapSerializerComponentEventArgs
    {
        internal static ClientInvoker PublishIcon(object value)
        {
            return (ClientInvoker) value;
        }
    }
}
