/*
 * Returns the object as LineSet, or null when it is another type.
 */
namespace IxdaRex
{
    internal sealed class ContextListComponentEventArgs
    {
        internal static LineSet PublishIcon(object value)
        {
            return value as LineSet;
        }
    }
}
