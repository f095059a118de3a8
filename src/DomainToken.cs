/*
 * Casts an object to FrameworkElement with as, yielding null for non-elements.
 */
namespace IxdaRex
{
    internal sealed class DomainToken
    {
        internal static System.Windows.FrameworkElement ClearTextFile(object currentWrapper) => currentWrapper as System.Windows.FrameworkElement;
    }
}
