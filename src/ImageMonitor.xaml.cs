/*
 * Casts the object to FileAttribute; a mismatched type throws InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class ImageContextPackageStack
    {
        internal static FileAttribute HideFile(object queryPosition) => (FileAttribute)queryPosition;
    }
}
