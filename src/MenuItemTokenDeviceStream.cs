/*
 * Resets a caller's awaiter for a task yielding a QueueAttribute sequence to its default value
 * through the ref parameter.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Remoting;

namespace IxdaRex
{
    sealed class MenuItemTokenDeviceStream
    {
        internal static void ReduceMethod (ref TaskAwaiter<IEnumerable<QueueAttribute>> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<System.Collections.Generic.IEnumerable<QueueAttribute>>);
        }
    }
}
