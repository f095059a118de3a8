/*
 * Resets the caller's TaskAwaiter of a byte array to its default value through the ref parameter.
 */
namespace IxdaRex
{
    internal sealed class GroupSetStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<byte[]> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<byte[]>);
    }
}
