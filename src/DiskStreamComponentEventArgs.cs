/*
 * Returns the ViewStack array's length as nuint; a null array throws.
 */
namespace IxdaRex
{
    internal sealed class DiskStreamComponentEventArgs
    {
        internal static nuint PublishIcon(ViewStack[] array)
        {
            return (nuint) array.Length;
        }
    }
}
