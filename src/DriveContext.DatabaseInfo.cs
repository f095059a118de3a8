/*
 * Returns the number of IMutationRecord entries in the array as nuint.
 */
namespace IxdaRex
{
    internal sealed class DatabaseInfo
    {
        internal static nuint ClearTextFile(AngleSharp.Dom.IMutationRecord[] currentWrapper) => (nuint)currentWrapper.Length;
    }
}
