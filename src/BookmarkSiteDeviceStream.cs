/*
 * Resets a TaskAwaiter<AssemblyInvoker> to default, dropping its reference to the awaited task.
 */
using Seldevel.Controller;
using IxdaRex;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class BookmarkSiteDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<AssemblyInvoker> keywordsList)
        {
            keywordsList = default(TaskAwaiter<AssemblyInvoker>);
        }
    }
}
