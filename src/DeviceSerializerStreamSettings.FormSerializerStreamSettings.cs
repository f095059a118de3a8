/*
 * Resets the caller's TaskAwaiter of a ClientSentinelInfo array to its default value through the
 * ref parameter.
 */
namespace IxdaRex
{
    internal sealed class FormSerializerStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Controller.ClientSentinelInfo[]> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Controller.ClientSentinelInfo[]>);
    }
}
