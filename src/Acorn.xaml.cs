/*
 * Returns its argument plus one; the caller's BigInteger stays unchanged.
 */
using System.Numerics;

namespace IxdaRex
{
    internal sealed class EditorTablePackageStack
    {
        internal static BigInteger HideFile(BigInteger queryPosition) => ++queryPosition;
    }
}
