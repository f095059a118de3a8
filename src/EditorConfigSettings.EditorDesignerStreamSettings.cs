/*
 * Resets the caller's TaskAwaiter of ClientSentinelInfo to its default value by writing through
 * the ref parameter.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class EditorDesignerStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<ClientSentinelInfo> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<ClientSentinelInfo>);
    }
}
