/*
 * Casts an object to MethodLoader with as, returning null on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class EditorProvider
    {
        internal static MethodLoader ClearTextFile(object currentWrapper) => currentWrapper as MethodLoader;
    }
}
