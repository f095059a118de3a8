/*
 * Resets a TaskAwaiter<FileStream> to default, dropping its reference to the awaited task.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class BookmarkEditorDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<FileStream> keywordsList)
        {
            keywordsList = default(TaskAwaiter<FileStream>);
        }
    }
}
