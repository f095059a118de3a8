/*
 * Casts an object to BuilderOptions, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class ImageInfo
    {
        internal static BuilderOptions ClearTextFile(object currentWrapper) => (BuilderOptions)currentWrapper;
    }
}
