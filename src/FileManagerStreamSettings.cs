/*
 * Resets the caller's TaskAwaiter of HandshakeResponse to its default value through the ref
 * parameter.
 */
namespace IxdaRex
{
    internal sealed class FileManagerStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<Remoting.HandshakeResponse> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<Remoting.HandshakeResponse>);
    }
}
