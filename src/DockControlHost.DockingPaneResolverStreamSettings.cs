/*
 * Resets the caller's TaskAwaiter of a (bool, string) tuple to its default value through the ref
 * parameter.
 */
namespace IxdaRex
{
    internal sealed class DockingPaneResolverStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<System.ValueTuple<bool, string>> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<System.ValueTuple<bool, string>>);
    }
}
