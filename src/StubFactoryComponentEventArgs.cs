/*
 * Resets the caller's awaiter for a HandshakeResponse task to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class StubFactoryComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<Remoting.HandshakeResponse> nameID)
        {
            nameID = default(TaskAwaiter<Remoting.HandshakeResponse>);
        }
    }
}
