/*
 * Resets a caller's awaiter for a task that yields a further string task to its default value; the
 * ref parameter means the caller's own variable changes.
 */
using System.Net.Sockets;
using System.Threading.Tasks;
using Seldevel;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Model;

namespace IxdaRex
{
    sealed class EditorInfoDeviceStream
    {
        internal static void ReduceMethod (ref System.Runtime.CompilerServices.TaskAwaiter<Task<string>> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<Task<string>>);
        }
    }
}
