/*
 * Allocates a ViewLayout array of the given length with each slot at its default value.
 */
namespace IxdaRex
{
    internal sealed class IconManagerComponentEventArgs
    {
        internal static ViewLayout[] PublishIcon(int nameID)
        {
            return new ViewLayout[nameID];
        }
    }
}
