/*
 * Returns the length of a TraceWindow array as nuint.
 */
namespace IxdaRex
{
    internal sealed class EditorListStreamSettings
    {
        internal static nuint ClearTextFile(IxdaRex.WPF.TraceWindow[] currentWrapper) => (nuint)currentWrapper.Length;
    }
}
