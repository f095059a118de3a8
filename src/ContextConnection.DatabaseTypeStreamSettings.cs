/*
 * Resets a TaskAwaiter of FileInfo held by the caller to its default value through the ref
 * parameter.
 */
namespace IxdaRex
{
    internal sealed class DatabaseTypeStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<System.IO.FileInfo> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<System.IO.FileInfo>);
    }
}
