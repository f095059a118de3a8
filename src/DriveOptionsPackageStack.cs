/*
 * Resets the caller's FileStream task awaiter to default; the stream is not closed.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class DriveOptionsPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<FileStream> queryPosition) => queryPosition = default;
    }
}
