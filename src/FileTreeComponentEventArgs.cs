/*
 * Resets a TaskAwaiter<RemoteLicense> passed by ref to its default value, leaving it bound to no
 * task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Licensing;

namespace IxdaRex
{
    internal sealed class FileTreeComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<RemoteLicense> awaiter)
        {
            awaiter = default(TaskAwaiter<RemoteLicense>);
        }
    }
}
