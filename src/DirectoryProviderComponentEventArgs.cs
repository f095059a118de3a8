/*
 * Returns the object as MenuConverter, or null for any other type.
 */
namespace IxdaRex
{
    internal sealed class DirectoryProviderComponentEventArgs
    {
        internal static MenuConverter PublishIcon(object value)
        {
            return value as MenuConverter;
        }
    }
}
