/*
 * Resets the caller's TaskAwaiter of WpfScreenshot to its default value through the ref parameter.
 */
namespace IxdaRex
{
    internal sealed class DeploymentTypeStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<IxdaRex.WPF.WpfScreenshot> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<IxdaRex.WPF.WpfScreenshot>);
    }
}
