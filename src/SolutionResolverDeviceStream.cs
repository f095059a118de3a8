/*
 * Resets a TaskAwaiter whose result is itself a Task, as produced by awaiting a Task of Task, to
 * its default value, so the variable drops its task.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace IxdaRex
{
    internal sealed class SolutionResolverDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<System.Threading.Tasks.Task> keywordsList)
        {
            keywordsList = default(TaskAwaiter<System.Threading.Tasks.Task>);
        }
    }
}
