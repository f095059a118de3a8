/*
 * Resets a TaskAwaiter<ILookup<string, string>> to default, dropping its reference to the awaited
 * task.
 */
using Zeroconf;
using System.Linq;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class AspectServiceDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<ILookup<string, string>> keywordsList)
        {
            keywordsList = default(TaskAwaiter<ILookup<string, string>>);
        }
    }
}
