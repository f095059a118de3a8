/*
 * Casts an object to WindowSettings<BookmarkSerializer>, throwing InvalidCastException on a
 * mismatch.
 */
namespace IxdaRex
{
    internal sealed class ImageSiteStreamSettings
    {
        internal static WindowSettings<BookmarkSerializer> ClearTextFile(object currentWrapper) => (WindowSettings<BookmarkSerializer>)currentWrapper;
    }
}
