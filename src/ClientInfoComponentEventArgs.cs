/*
 * Resets a configured awaiter for a task producing an IPAddress array, passed by ref, to its
 * default, empty state.
 */
using System.Net;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ClientInfoComponentEventArgs
    {
        internal static void PublishIcon(ref ConfiguredTaskAwaitable<IPAddress[]>.ConfiguredTaskAwaiter awaiter)
        {
            awaiter = default(ConfiguredTaskAwaitable<IPAddress[]>.ConfiguredTaskAwaiter);
        }
    }
}
