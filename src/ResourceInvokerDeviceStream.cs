/*
 * Resets a TaskAwaiter for an IxdaRex.WPF.WpfScreenshot to its default value, so the variable no
 * longer refers to the screenshot task it awaited.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ResourceInvokerDeviceStream
    {
        internal static void ReduceMethod(ref TaskAwaiter<IxdaRex.WPF.WpfScreenshot> keywordsList)
        {
            keywordsList = default(TaskAwaiter<IxdaRex.WPF.WpfScreenshot>);
        }
    }
}
