/*
 * Resets the caller's awaiter for a DeploymentTree task to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ToolboxDictionaryComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<DeploymentTree> nameID)
        {
            nameID = new TaskAwaiter<DeploymentTree>();
        }
    }
}
