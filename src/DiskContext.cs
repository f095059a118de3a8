/*
 * Resets a TaskAwaiter<FileInfo>, passed by reference, to its default value. That drops the
 * caller's reference to whatever task the awaiter held.
 */
using System.Windows;
using System.Windows.Controls;

#pragma warning disable 649
#pragma warning disable 169

namespace IxdaRex {
    internal sealed class DiskContext {
        internal static void DetachControl(ref System.Runtime.CompilerServices.TaskAwaiter<System.IO.FileInfo> awaiter) {
            awaiter = new System.Runtime.CompilerServices.TaskAwaiter<System.IO.FileInfo>();
        }
    }
}
