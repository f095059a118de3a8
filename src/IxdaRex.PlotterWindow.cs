/*
 * Casts the object to FunctionSet; an incompatible object throws InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class EditorListPackageStack
    {
        internal static FunctionSet HideFile(object queryPosition) => (FunctionSet)queryPosition;
    }
}
