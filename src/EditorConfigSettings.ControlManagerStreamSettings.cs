/*
 * Resets the caller's TaskAwaiter of ClientDictionary to its default value through the ref
 * parameter.
 */
namespace IxdaRex
{
    internal sealed class ControlManagerStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<ClientDictionary> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<ClientDictionary>);
    }
}
