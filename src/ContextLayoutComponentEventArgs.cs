/*
 * Returns the object as an NGraphics ImageSourceImage, or null otherwise.
 */
using NGraphics;

namespace IxdaRex
{
    internal sealed class ContextLayoutComponentEventArgs
    {
        internal static ImageSourceImage PublishIcon(object value)
        {
            return value as ImageSourceImage;
        }
    }
}
