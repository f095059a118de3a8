/*
 * Returns the length of an array of Func<string> delegates as nuint.
 */
namespace IxdaRex
{
    internal sealed class ContextTreeStreamSettings
    {
        internal static nuint ClearTextFile(System.Func<string>[] currentWrapper) => (nuint)currentWrapper.Length;
    }
}
