/*
 * Returns the length of an object array as nuint.
 */
namespace IxdaRex
{
    internal sealed class FunctionScope
    {
        internal static nuint ClearTextFile(object[] currentWrapper) => (nuint)currentWrapper.Length;
    }
}
