/*
 * Resets a TaskAwaiter<Task> passed by ref to its default value, so it refers to no outer task.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace IxdaRex
{
    internal sealed class DeploymentProviderComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<Task> awaiter)
        {
            awaiter = default(TaskAwaiter<Task>);
        }
    }
}
