/*
 * Resets the caller's TaskAwaiter of an (int, int, IconHelper) tuple to its default value through
 * the ref parameter.
 */
namespace IxdaRex
{
    internal sealed class DirectorySerializerStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<System.ValueTuple<int, int, IconHelper>> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<System.ValueTuple<int, int, IconHelper>>);
    }
}
