/*
 * Allocates an Ordering array of the given length; a negative length throws OverflowException.
 */
using ActiproSoftware.Text.Utility;

namespace IxdaRex
{
    internal sealed class GroupOptionsPackageStack
    {
        internal static Ordering[] HideFile(int queryPosition) => new Ordering[queryPosition];
    }
}
