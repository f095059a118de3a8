/*
 * Resets a caller's awaiter for a RemoteLicense task to its default value, writing through the ref
 * parameter.
 */
using System.Runtime.CompilerServices;
using Seldevel.Common;
using Seldevel.Licensing;

namespace IxdaRex
{
    sealed class FileStreamDeviceStream
    {
        internal static void ReduceMethod (ref TaskAwaiter<RemoteLicense> keywordsList)
        {
            keywordsList = default(TaskAwaiter<RemoteLicense>);
        }
    }
}
