/*
 * Resets a TaskAwaiter<HttpResponseMessage> passed by ref to its default value, leaving it bound
 * to no task.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ControlTokenComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<HttpResponseMessage> awaiter)
        {
            awaiter = default(TaskAwaiter<HttpResponseMessage>);
        }
    }
}
