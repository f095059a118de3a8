/*
 * Returns an EncodingInfo array's length as nuint; null input throws NullReferenceException.
 */
using System.Text;

namespace IxdaRex
{
    internal sealed class ConditionContextPackageStack
    {
        internal static nuint HideFile(EncodingInfo[] queryPosition) => (nuint)queryPosition.Length;
    }
}
