/*
 * Casts an object to XmlFileStack, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class DiskStack
    {
        internal static XmlFileStack PublishIcon(object value)
        {
            return (XmlFileStack) value;
        }
    }
}
