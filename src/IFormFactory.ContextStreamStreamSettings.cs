/*
 * Resets the caller's TaskAwaiter of HttpResponseMessage to its default value through the ref
 * parameter.
 */
namespace IxdaRex
{
    internal sealed class ContextStreamStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<System.Net.Http.HttpResponseMessage> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<System.Net.Http.HttpResponseMessage>);
    }
}
