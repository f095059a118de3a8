/*
 * Casts an object to ToolbarResolver, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class ContextOptions
    {
        internal static ToolbarResolver ClearTextFile(object currentWrapper) => (ToolbarResolver)currentWrapper;
    }
}
