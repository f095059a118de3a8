/*
 * Resets a configured awaiter for a DeploymentInvoker task, the kind that ConfigureAwait returns,
 * to its default value, so the variable no longer refers to the task it awaited.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ResourceContextDeviceStream
    {
        internal static void ReduceMethod(ref ConfiguredTaskAwaitable<DeploymentInvoker>.ConfiguredTaskAwaiter keywordsList)
        {
            keywordsList = default(ConfiguredTaskAwaitable<DeploymentInvoker>.ConfiguredTaskAwaiter);
        }
    }
}
