/*
 * Casts an object to Action<SelectionStack>, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class DeploymentTree
    {
        internal static System.Action<SelectionStack> ClearTextFile(object currentWrapper) => (System.Action<SelectionStack>)currentWrapper;
    }
}
