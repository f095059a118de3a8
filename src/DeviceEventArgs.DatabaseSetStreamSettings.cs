/*
 * Resets the caller's TaskAwaiter of MemoryAttribute to its default value through the ref
 * parameter.
 */
namespace IxdaRex
{
    internal sealed class DatabaseSetStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<MemoryAttribute> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<MemoryAttribute>);
    }
}
