/*
 * Casts an object to DependencyObject with as, yielding null for non-dependency objects.
 */
namespace IxdaRex
{
    internal sealed class DeviceSiteStreamSettings
    {
        internal static System.Windows.DependencyObject ClearTextFile(object currentWrapper) => currentWrapper as System.Windows.DependencyObject;
    }
}
