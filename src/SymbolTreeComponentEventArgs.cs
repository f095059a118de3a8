/*
 * Resets the caller's awaiter for a FileStream task to its default value; any stream the task
 * already produced is not disposed.
 */
using System.IO;
using ActiproSoftware.Windows.Media.Imaging;
using System.IO.Compression;
using ScriptEditor;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class SymbolTreeComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<FileStream> nameID)
        {
            nameID = default(TaskAwaiter<FileStream>);
        }
    }
}
