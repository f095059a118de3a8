/*
 * Returns the length of a BitmapLoader array as nuint; null input throws.
 */
namespace IxdaRex
{
    internal sealed class DialogStreamStreamSettings
    {
        internal static nuint ClearTextFile(BitmapLoader[] currentWrapper) => (nuint)currentWrapper.Length;
    }
}
