/*
 * Resets the caller's TaskAwaiter of ISentinelConnectionInfo to its default value by writing
 * through the ref parameter.
 */
using Seldevel.Model;

namespace IxdaRex
{
    internal sealed class FileInfoStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<ISentinelConnectionInfo> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Model.ISentinelConnectionInfo>);
    }
}
