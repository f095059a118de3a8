/*
 * Overwrites the caller's TaskAwaiter of GroupType with its default value through the ref
 * parameter.
 */
namespace IxdaRex
{
    internal sealed class DeviceTableStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<GroupType> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<GroupType>);
    }
}
