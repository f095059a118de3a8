/*
 * Resets a caller's awaiter for a bool task to its default value, writing through the ref
 * parameter into the caller's variable.
 */
using System.CodeDom;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace IxdaRex
{
    sealed class MemorySiteDeviceStream
    {
        internal static void ReduceMethod (ref TaskAwaiter<bool> keywordsList)
        {
            keywordsList = default(TaskAwaiter<bool>);
        }
    }
}
