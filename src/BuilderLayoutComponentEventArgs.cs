/*
 * Allocates a ViewStack array of the requested length; negative lengths throw OverflowException.
 */
namespace IxdaRex
{
    internal sealed class BuilderLayoutComponentEventArgs
    {
        internal static ViewStack[] PublishIcon(int length)
        {
            return new ViewStack[length];
        }
    }
}
