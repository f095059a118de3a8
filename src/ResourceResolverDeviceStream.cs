/*
 * Resets a TaskAwaiter for a DatabaseAttribute to its default value, so the variable no longer
 * refers to the task it awaited.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ResourceResolverDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<DatabaseAttribute> keywordsList)
        {
            keywordsList = default(TaskAwaiter<DatabaseAttribute>);
        }
    }
}
