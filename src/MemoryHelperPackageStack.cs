/*
 * Allocates an Assistant array of the given length; a negative length throws OverflowException.
 */
namespace IxdaRex
{
    internal sealed class MemoryHelperPackageStack
    {
        internal static Assistant[] HideFile(int queryPosition) => new Assistant[queryPosition];
    }
}
