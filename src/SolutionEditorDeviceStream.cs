/*
 * Allocates a DeploymentInvoker array of the given length, with each element at its default.
 */
namespace IxdaRex
{
    internal sealed class SolutionEditorDeviceStream
    {
        internal static DeploymentInvoker[] ReduceMethod(int keywordsList)
        {
            return new DeploymentInvoker[keywordsList];
        }
    }
}
