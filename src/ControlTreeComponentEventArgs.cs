/*
 * Casts an object to FormStream; a mismatched type throws InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class ControlTreeComponentEventArgs
    {
        internal static FormStream PublishIcon(object value)
        {
            return (FormStream) value;
        }
    }
}
