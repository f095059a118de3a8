/*
 * Casts an object to XmlFileEditor, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class ContextInfoComponentEventArgs
    {
        internal static XmlFileEditor PublishIcon(object value)
        {
            return (XmlFileEditor) value;
        }
    }
}
