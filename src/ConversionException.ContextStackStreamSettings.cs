/*
 * Resets the caller's TaskAwaiter of ICollector to its default value through the ref parameter.
 */
namespace IxdaRex
{
    internal sealed class ContextStackStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Controller.ICollector> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Controller.ICollector>);
    }
}
