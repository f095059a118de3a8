/*
 * Casts the object to ActivatorInvoker; an incompatible object throws InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class GroupTreePackageStack
    {
        internal static ActivatorInvoker HideFile(object queryPosition) => (ActivatorInvoker) queryPosition;
    }
}
