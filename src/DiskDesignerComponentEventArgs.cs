/*
 * Resets a TaskAwaiter over a task of ISessionSnapshot arrays, passed by ref, to its default
 * value.
 */
using System.Runtime.CompilerServices;
using Seldevel.Persistence;

namespace IxdaRex
{
    internal sealed class DiskDesignerComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<ISessionSnapshot[]> awaiter)
        {
            awaiter = default(TaskAwaiter<ISessionSnapshot[]>);
        }
    }
}
