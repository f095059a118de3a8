/*
 * Clears the caller's nullable BigInteger to null through the ref parameter.
 */
namespace IxdaRex
{
    internal sealed class ContextHelper
    {
        internal static void ClearTextFile(ref System.Nullable<System.Numerics.BigInteger> currentWrapper) => currentWrapper = default(System.Nullable<System.Numerics.BigInteger>);
    }
}
