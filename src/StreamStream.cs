/*
 * Converts an object to a WPF FrameworkElement with as, so content elements and non-elements give
 * null.
 */
namespace IxdaRex
{
    internal sealed class StreamStream
    {
        internal static System.Windows.FrameworkElement ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Windows.FrameworkElement;
        }
    }
}
